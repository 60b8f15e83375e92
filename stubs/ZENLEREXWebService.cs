// Stand-in for the application server (in process): keeps its tables in memory, loaded from ServerData.xml, and computes every answer from them and from the request.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using Cond = System.Collections.Generic.KeyValuePair<string, string>;

namespace ZENLEREX.WebService
{
	public class ZENLEREXWebService
	{
		class Fail : Exception { public Fail(string m) : base(m) { } }
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
		readonly DataSet db = new DataSet("ServerData");
		// Operations answered by the generic equality filter (ObjectCode -> table); Quote also drops closed rows.
		static readonly Dictionary<string, string> Generic = new Dictionary<string, string> { { "System_User", "User" }, { "System_UserRight", "UserRight" },
			{ "System_Company", "Company" }, { "Cg_QuoteBill_ReferAskPriceQuery", "AskPriceDsc" }, { "Cg_QuoteBill_ValidateQuoteBill", "Quote" } };

		public ZENLEREXWebService()
		{
			db.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerData.xml"));
		}

		// The one entry point: true + answer tables, or false + table Exception(Message).
		public bool Execute(DataSet query, ref DataSet result)
		{
			try
			{
				result = Run(query);
				return true;
			}
			catch (Exception e)
			{
				var t = new DataTable("Exception");
				t.Columns.Add("Message");
				t.Rows.Add(e is Fail ? e.Message : "服务器处理出错：" + e.Message);
				result = new DataSet();
				result.Tables.Add(t);
				return false;
			}
		}

		DataSet Run(DataSet q)
		{
			DataTable io = q.Tables["InOperation"];
			DataRow op = io.Rows[0];
			string code = S(op["ObjectCode"]);
			List<Cond> c = Conditions(q);
			var r = new DataSet();
			string gt;
			if (Generic.TryGetValue(code, out gt))
			{
				DataTable t = T(gt);
				Add(r, t, Filter(t, c).Where(x => gt != "Quote" || !S(x["Closed"]).Equals("true", StringComparison.OrdinalIgnoreCase)), "ReturnTable");
				return r;
			}
			switch (code)
			{
				case "System_GetBillIdCode": BillIdCode(r, c); break;
				case "Cg_QuoteList_ConditionQuery":
				{
					string sup = Get(c, "SupplierCode"), from = Get(c, "StartDate"), to = Get(c, "EndDate");
					Add(r, T("Quote"), Rows(T("Quote")).Where(x => (sup == "" || S(x["SupplierCode"]) == sup)
						&& (from == "" || Date(S(x["BillDate"])) >= Date(from)) && (to == "" || Date(S(x["BillDate"])) <= Date(to)))
						.OrderBy(x => Num(x["QuoteMainID"])), "ReturnTable");
					break;
				}
				case "Cg_QuoteBill_QueryOne":
				{
					DataRow m = Quote(c);
					Add(r, m.Table, new[] { m }, "MainTable");
					Add(r, T("QuoteDsc"), Lines(S(m["QuoteMainID"])).OrderBy(x => Num(x["QuoteDscID"])), "Grid");
					break;
				}
				case "Cg_QuoteBill_Insert": Save(q, false); break;
				case "Cg_QuoteBill_Update": Save(q, true); break;
				case "Cg_QuoteBill_Delete":
				{
					DataRow m = Quote(c);
					foreach (DataRow l in Lines(S(m["QuoteMainID"])).ToList()) T("QuoteDsc").Rows.Remove(l);
					T("Quote").Rows.Remove(m);
					break;
				}
				case "Cg_QuoteBill_Check":
				{
					DataRow m = Quote(c);
					string who = Get(c, "Checker");
					m["Checker"] = who; m["CheckerName"] = S(Rows(T("User")).First(x => S(x["UserCode"]) == who)["UserName"]); m["CheckDate"] = Get(c, "CheckDate");
					break;
				}
				case "Cg_QuoteBill_AbandonCheck":
				{
					DataRow m = Quote(c);
					m["Checker"] = m["CheckerName"] = m["CheckDate"] = "";
					break;
				}
				case "Cg_QuoteBill_CloseQuoteBill": Quote(c)["Closed"] = "true"; break;
				case "ValidityCheck": Validity(r, S(op["JudgeCode"]), c); break;
				default: throw new Fail("未知的操作对象[" + code + "]！");
			}
			return r;
		}

		void BillIdCode(DataSet r, List<Cond> c)
		{
			string nc = Get(c, "BillIdNumberCode");
			DataRow b = Rows(T("BillNumber")).FirstOrDefault(x => S(x["BillIdNumberCode"]) == nc);
			if (b == null) throw new Fail("单据编号代码[" + nc + "]未定义！");
			string col = S(b["IdColumn"]);
			long id = Rows(T(S(b["TableName"]))).Select(x => Num(x[col])).DefaultIfEmpty(0).Max() + 1;
			var t = new DataTable("ReturnTable");
			t.Columns.Add("BillId"); t.Columns.Add("BillCode");
			t.Rows.Add(id.ToString(Inv), S(b["CodePrefix"]) + Date(Get(c, "BillDate")).ToString("yyyyMMdd", Inv) + id.ToString("0000", Inv));
			r.Tables.Add(t);
		}

		void Save(DataSet q, bool update)
		{
			DataRow src = q.Tables["MainTable"].Rows[0];
			string id = S(src["QuoteMainID"]);
			DataTable quote = T("Quote"), dsc = T("QuoteDsc");
			DataRow m = Rows(quote).FirstOrDefault(x => S(x["QuoteMainID"]) == id);
			if (update && m == null) throw new Fail("单据不存在或已被删除！");
			if (!update && m != null) throw new Fail("单据[" + id + "]已存在，不能重复保存！");
			if (m == null) { m = Blank(quote); m["Closed"] = "false"; quote.Rows.Add(m); }
			Copy(src, m);
			if (update) foreach (DataRow l in Lines(id).ToList()) dsc.Rows.Remove(l);
			foreach (DataRow gr in q.Tables["Grid"].Rows)
			{
				DataRow l = Blank(dsc);
				Copy(gr, l);
				l["QuoteMainID"] = id;
				l["QuoteDscID"] = (Rows(dsc).Select(x => Num(x["QuoteDscID"])).DefaultIfEmpty(0).Max() + 1).ToString(Inv);
				dsc.Rows.Add(l);
			}
		}

		void Validity(DataSet r, string judge, List<Cond> c)
		{
			DataRow v = Rows(T("ValidityCheck")).FirstOrDefault(x => S(x["JudgeCode"]) == judge);
			if (v == null) throw new Fail("校验代码[" + judge + "]未定义！");
			string key = Get(c, "Code");
			var cs = c.Where(x => x.Key != "Code").Concat(new[] { new Cond(S(v["KeyColumn"]), key) });
			List<DataRow> hit = Filter(T(S(v["TableName"])), cs).ToList();
			if (hit.Count == 0) throw new Fail("代码[" + key + "]不存在！");
			Add(r, hit[0].Table, hit, "JudgeData");
			DataTable ro = Copy(T("JudgeReturnObject"), Rows(T("JudgeReturnObject")).Where(x => S(x["JudgeCode"]) == judge), "x");
			r.Tables.Add(ro.DefaultView.ToTable("System_JudgeReturnObject", false, "ObjectName", "DataField"));
		}

		// ---- helpers ----
		DataTable T(string name) { return db.Tables[name]; }

		static IEnumerable<DataRow> Rows(DataTable t) { return t.Rows.Cast<DataRow>(); }
		IEnumerable<DataRow> Lines(string id) { return Rows(T("QuoteDsc")).Where(x => S(x["QuoteMainID"]) == id); }

		DataRow Quote(List<Cond> c)
		{
			string id = Get(c, "QuoteMainID");
			DataRow m = Rows(T("Quote")).FirstOrDefault(x => S(x["QuoteMainID"]) == id);
			if (m == null) throw new Fail("单据不存在或已被删除！");
			return m;
		}

		// Generic equality filter: every condition naming a column of t must match.
		static IEnumerable<DataRow> Filter(DataTable t, IEnumerable<Cond> c)
		{
			var use = c.Where(x => t.Columns.Contains(x.Key)).ToList();
			return Rows(t).Where(x => use.All(k => S(x[k.Key]) == k.Value));
		}

		static List<Cond> Conditions(DataSet q)
		{
			return Rows(q.Tables["QueryCondition"]).Select(x => new Cond(S(x["Name"]), S(x["Value"]))).ToList();
		}

		static string Get(List<Cond> c, string name) { return c.Where(x => x.Key == name).Select(x => x.Value).FirstOrDefault() ?? ""; }

		static void Add(DataSet r, DataTable shape, IEnumerable<DataRow> rows, string name) { r.Tables.Add(Copy(shape, rows, name)); }

		static DataTable Copy(DataTable shape, IEnumerable<DataRow> rows, string name)
		{
			DataTable t = shape.Clone();
			t.TableName = name;
			foreach (DataRow x in rows) t.ImportRow(x);
			return t;
		}

		static DataRow Blank(DataTable t)
		{
			DataRow x = t.NewRow();
			foreach (DataColumn k in t.Columns) x[k] = "";
			return x;
		}

		// Copies every field of src into dst as a string, adding missing columns to dst's table first.
		static void Copy(DataRow src, DataRow dst)
		{
			foreach (DataColumn k in src.Table.Columns)
			{
				if (!dst.Table.Columns.Contains(k.ColumnName)) dst.Table.Columns.Add(k.ColumnName, typeof(string));
				dst[k.ColumnName] = Str(src[k]);
			}
		}

		static string Str(object o)
		{
			if (o == null || o is DBNull) return "";
			if (o is bool) return (bool)o ? "true" : "false";
			if (o is DateTime) { var d = (DateTime)o; return d.ToString(d.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss", Inv); }
			return Convert.ToString(o, Inv);
		}

		static string S(object o) { return Str(o).Trim(); }
		static long Num(object o) { long n; return long.TryParse(S(o), NumberStyles.Integer, Inv, out n) ? n : 0; }

		static DateTime Date(string s) { return DateTime.Parse(s, Inv).Date; }
	}
}
