// Stand-in for the application server (in process): keeps its tables in memory, loaded from ServerData.xml, and computes every answer from them and from the request.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using Condition = System.Collections.Generic.KeyValuePair<string, string>;

namespace ZENLEREX.WebService
{
	public class ZENLEREXWebService
	{
		class Fail : Exception
		{
			public Fail(string Message) : base(Message)
			{
			}
		}

		static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
		readonly DataSet Database = new DataSet("ServerData");
		// Operations answered by the generic equality filter (ObjectCode -> table); Quote also drops closed rows.
		static readonly Dictionary<string, string> Generic = new Dictionary<string, string> { { "System_User", "User" }, { "System_UserRight", "UserRight" },
			{ "System_Company", "Company" }, { "Cg_QuoteBill_ReferAskPriceQuery", "AskPriceDsc" }, { "Cg_QuoteBill_ValidateQuoteBill", "Quote" } };

		public ZENLEREXWebService()
		{
			Database.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerData.xml"));
		}

		// The one entry point: true + answer tables, or false + table Exception(Message).
		public bool Execute(DataSet QueryDataSet, ref DataSet ReturnDataSet)
		{
			try
			{
				ReturnDataSet = Run(QueryDataSet);
				return true;
			}
			catch (Exception Error)
			{
				var ExceptionTable = new DataTable("Exception");
				ExceptionTable.Columns.Add("Message");
				ExceptionTable.Rows.Add(Error is Fail ? Error.Message : "服务器处理出错：" + Error.Message);
				ReturnDataSet = new DataSet();
				ReturnDataSet.Tables.Add(ExceptionTable);
				return false;
			}
		}

		DataSet Run(DataSet QueryDataSet)
		{
			DataTable InOperation = QueryDataSet.Tables["InOperation"];
			DataRow Operation = InOperation.Rows[0];
			string ObjectCode = ToTrimmedText(Operation["ObjectCode"]);
			List<Condition> QueryCondition = Conditions(QueryDataSet);
			var ReturnDataSet = new DataSet();
			string TableName;
			if (Generic.TryGetValue(ObjectCode, out TableName))
			{
				DataTable Table = ServerTable(TableName);
				AddTable(ReturnDataSet, Table, Filter(Table, QueryCondition).Where(Row => TableName != "Quote" || !ToTrimmedText(Row["Closed"]).Equals("true", StringComparison.OrdinalIgnoreCase)), "ReturnTable");
				return ReturnDataSet;
			}
			switch (ObjectCode)
			{
				case "System_GetBillIdCode":
					BillIdCode(ReturnDataSet, QueryCondition);
					break;
				case "Cg_QuoteList_ConditionQuery":
				{
					string SupplierCode = ConditionValue(QueryCondition, "SupplierCode");
					string StartDate = ConditionValue(QueryCondition, "StartDate");
					string EndDate = ConditionValue(QueryCondition, "EndDate");
					AddTable(ReturnDataSet, ServerTable("Quote"), Rows(ServerTable("Quote")).Where(Row => (SupplierCode == "" || ToTrimmedText(Row["SupplierCode"]) == SupplierCode)
						&& (StartDate == "" || ToDate(ToTrimmedText(Row["BillDate"])) >= ToDate(StartDate)) && (EndDate == "" || ToDate(ToTrimmedText(Row["BillDate"])) <= ToDate(EndDate)))
						.OrderBy(Row => ToNumber(Row["QuoteMainID"])), "ReturnTable");
					break;
				}
				case "Cg_QuoteBill_QueryOne":
				{
					DataRow Main = Quote(QueryCondition);
					AddTable(ReturnDataSet, Main.Table, new[] { Main }, "MainTable");
					AddTable(ReturnDataSet, ServerTable("QuoteDsc"), Lines(ToTrimmedText(Main["QuoteMainID"])).OrderBy(Row => ToNumber(Row["QuoteDscID"])), "Grid");
					break;
				}
				case "Cg_QuoteBill_Insert":
					Save(QueryDataSet, false);
					break;
				case "Cg_QuoteBill_Update":
					Save(QueryDataSet, true);
					break;
				case "Cg_QuoteBill_Delete":
				{
					DataRow Main = Quote(QueryCondition);
					foreach (DataRow Line in Lines(ToTrimmedText(Main["QuoteMainID"])).ToList())
						ServerTable("QuoteDsc").Rows.Remove(Line);
					ServerTable("Quote").Rows.Remove(Main);
					break;
				}
				case "Cg_QuoteBill_Check":
				{
					DataRow Main = Quote(QueryCondition);
					string Checker = ConditionValue(QueryCondition, "Checker");
					Main["Checker"] = Checker;
					Main["CheckerName"] = ToTrimmedText(Rows(ServerTable("User")).First(Row => ToTrimmedText(Row["UserCode"]) == Checker)["UserName"]);
					Main["CheckDate"] = ConditionValue(QueryCondition, "CheckDate");
					break;
				}
				case "Cg_QuoteBill_AbandonCheck":
				{
					DataRow Main = Quote(QueryCondition);
					Main["Checker"] = Main["CheckerName"] = Main["CheckDate"] = "";
					break;
				}
				case "Cg_QuoteBill_CloseQuoteBill":
					Quote(QueryCondition)["Closed"] = "true";
					break;
				case "ValidityCheck":
					Validity(ReturnDataSet, ToTrimmedText(Operation["JudgeCode"]), QueryCondition);
					break;
				default:
					throw new Fail("未知的操作对象[" + ObjectCode + "]！");
			}
			return ReturnDataSet;
		}

		void BillIdCode(DataSet ReturnDataSet, List<Condition> QueryCondition)
		{
			string BillIdNumberCode = ConditionValue(QueryCondition, "BillIdNumberCode");
			DataRow BillNumber = Rows(ServerTable("BillNumber")).FirstOrDefault(Row => ToTrimmedText(Row["BillIdNumberCode"]) == BillIdNumberCode);
			if (BillNumber == null)
				throw new Fail("单据编号代码[" + BillIdNumberCode + "]未定义！");
			string IdColumn = ToTrimmedText(BillNumber["IdColumn"]);
			long BillId = Rows(ServerTable(ToTrimmedText(BillNumber["TableName"]))).Select(Row => ToNumber(Row[IdColumn])).DefaultIfEmpty(0).Max() + 1;
			var ReturnTable = new DataTable("ReturnTable");
			ReturnTable.Columns.Add("BillId");
			ReturnTable.Columns.Add("BillCode");
			ReturnTable.Rows.Add(BillId.ToString(Invariant), ToTrimmedText(BillNumber["CodePrefix"]) + ToDate(ConditionValue(QueryCondition, "BillDate")).ToString("yyyyMMdd", Invariant) + BillId.ToString("0000", Invariant));
			ReturnDataSet.Tables.Add(ReturnTable);
		}

		void Save(DataSet QueryDataSet, bool Update)
		{
			DataRow Source = QueryDataSet.Tables["MainTable"].Rows[0];
			string QuoteMainID = ToTrimmedText(Source["QuoteMainID"]);
			DataTable QuoteTable = ServerTable("Quote");
			DataTable QuoteDscTable = ServerTable("QuoteDsc");
			DataRow Main = Rows(QuoteTable).FirstOrDefault(Row => ToTrimmedText(Row["QuoteMainID"]) == QuoteMainID);
			if (Update && Main == null)
				throw new Fail("单据不存在或已被删除！");
			if (!Update && Main != null)
				throw new Fail("单据[" + QuoteMainID + "]已存在，不能重复保存！");
			if (Main == null)
			{
				Main = BlankRow(QuoteTable);
				Main["Closed"] = "false";
				QuoteTable.Rows.Add(Main);
			}
			CopyRow(Source, Main);
			if (Update)
				foreach (DataRow Line in Lines(QuoteMainID).ToList())
					QuoteDscTable.Rows.Remove(Line);
			foreach (DataRow GridRow in QueryDataSet.Tables["Grid"].Rows)
			{
				DataRow Line = BlankRow(QuoteDscTable);
				CopyRow(GridRow, Line);
				Line["QuoteMainID"] = QuoteMainID;
				Line["QuoteDscID"] = (Rows(QuoteDscTable).Select(Row => ToNumber(Row["QuoteDscID"])).DefaultIfEmpty(0).Max() + 1).ToString(Invariant);
				QuoteDscTable.Rows.Add(Line);
			}
		}

		void Validity(DataSet ReturnDataSet, string JudgeCode, List<Condition> QueryCondition)
		{
			DataRow Check = Rows(ServerTable("ValidityCheck")).FirstOrDefault(Row => ToTrimmedText(Row["JudgeCode"]) == JudgeCode);
			if (Check == null)
				throw new Fail("校验代码[" + JudgeCode + "]未定义！");
			string Code = ConditionValue(QueryCondition, "Code");
			var KeyConditions = QueryCondition.Where(Item => Item.Key != "Code").Concat(new[] { new Condition(ToTrimmedText(Check["KeyColumn"]), Code) });
			List<DataRow> Found = Filter(ServerTable(ToTrimmedText(Check["TableName"])), KeyConditions).ToList();
			if (Found.Count == 0)
				throw new Fail("代码[" + Code + "]不存在！");
			AddTable(ReturnDataSet, Found[0].Table, Found, "JudgeData");
			DataTable ReturnObject = CopyTable(ServerTable("JudgeReturnObject"), Rows(ServerTable("JudgeReturnObject")).Where(Row => ToTrimmedText(Row["JudgeCode"]) == JudgeCode), "JudgeReturnObject");
			ReturnDataSet.Tables.Add(ReturnObject.DefaultView.ToTable("System_JudgeReturnObject", false, "ObjectName", "DataField"));
		}

		// ---- helpers ----
		DataTable ServerTable(string TableName)
		{
			return Database.Tables[TableName];
		}

		static IEnumerable<DataRow> Rows(DataTable Table)
		{
			return Table.Rows.Cast<DataRow>();
		}

		IEnumerable<DataRow> Lines(string QuoteMainID)
		{
			return Rows(ServerTable("QuoteDsc")).Where(Row => ToTrimmedText(Row["QuoteMainID"]) == QuoteMainID);
		}

		DataRow Quote(List<Condition> QueryCondition)
		{
			string QuoteMainID = ConditionValue(QueryCondition, "QuoteMainID");
			DataRow Main = Rows(ServerTable("Quote")).FirstOrDefault(Row => ToTrimmedText(Row["QuoteMainID"]) == QuoteMainID);
			if (Main == null)
				throw new Fail("单据不存在或已被删除！");
			return Main;
		}

		// Generic equality filter: every condition naming a column of Table must match.
		static IEnumerable<DataRow> Filter(DataTable Table, IEnumerable<Condition> QueryCondition)
		{
			var Used = QueryCondition.Where(Item => Table.Columns.Contains(Item.Key)).ToList();
			return Rows(Table).Where(Row => Used.All(Item => ToTrimmedText(Row[Item.Key]) == Item.Value));
		}

		static List<Condition> Conditions(DataSet QueryDataSet)
		{
			return Rows(QueryDataSet.Tables["QueryCondition"]).Select(Row => new Condition(ToTrimmedText(Row["Name"]), ToTrimmedText(Row["Value"]))).ToList();
		}

		static string ConditionValue(List<Condition> QueryCondition, string Name)
		{
			return QueryCondition.Where(Item => Item.Key == Name).Select(Item => Item.Value).FirstOrDefault() ?? "";
		}

		static void AddTable(DataSet ReturnDataSet, DataTable Shape, IEnumerable<DataRow> DataRows, string TableName)
		{
			ReturnDataSet.Tables.Add(CopyTable(Shape, DataRows, TableName));
		}

		static DataTable CopyTable(DataTable Shape, IEnumerable<DataRow> DataRows, string TableName)
		{
			DataTable Table = Shape.Clone();
			Table.TableName = TableName;
			foreach (DataRow Row in DataRows)
				Table.ImportRow(Row);
			return Table;
		}

		static DataRow BlankRow(DataTable Table)
		{
			DataRow Row = Table.NewRow();
			foreach (DataColumn Column in Table.Columns)
				Row[Column] = "";
			return Row;
		}

		// Copies every field of Source into Target as a string, adding missing columns to Target's table first.
		static void CopyRow(DataRow Source, DataRow Target)
		{
			foreach (DataColumn Column in Source.Table.Columns)
			{
				if (!Target.Table.Columns.Contains(Column.ColumnName))
					Target.Table.Columns.Add(Column.ColumnName, typeof(string));
				Target[Column.ColumnName] = ToText(Source[Column]);
			}
		}

		static string ToText(object Value)
		{
			if (Value == null || Value is DBNull)
				return "";
			if (Value is bool)
				return (bool)Value ? "true" : "false";
			if (Value is DateTime)
			{
				var Date = (DateTime)Value;
				return Date.ToString(Date.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss", Invariant);
			}
			return Convert.ToString(Value, Invariant);
		}

		static string ToTrimmedText(object Value)
		{
			return ToText(Value).Trim();
		}

		static long ToNumber(object Value)
		{
			long Number;
			return long.TryParse(ToTrimmedText(Value), NumberStyles.Integer, Invariant, out Number) ? Number : 0;
		}

		static DateTime ToDate(string Value)
		{
			return DateTime.Parse(Value, Invariant).Date;
		}
	}
}
