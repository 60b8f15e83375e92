/*
 * Holds shared helpers. ServerOperation packs an object code, a condition table and optional data
 * into one DataSet for the web service, and every server call here and in the forms goes through
 * it. Security builds on it with the signed-in operator's code. The rounding helpers fix decimal
 * places with half-away-from-zero rounding, and FindControl searches a control tree by name.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace ZENLEREX.Win.Common
{
	/// <summary>
	/// 公共函数：服务器调用、权限、舍入、控件查找。
	/// </summary>
	public class CommonFunction
	{
		/// <summary>
		/// 经应用服务器执行一个操作：InOperation（ObjectCode、JudgeCode）、QueryCondition，再加上 Data 中的表。
		/// </summary>
		public static bool ServerOperation(string ObjectCode, DataTable Condition, DataSet Data, ref DataSet ReturnDataSet, string JudgeCode = null)
		{
			// Data is copied, so the caller's DataSet never receives the InOperation and
			// QueryCondition tables. It must not already hold tables with those names, since
			// Tables.Add rejects duplicates.
			DataSet QueryDataSet = Data == null ? new DataSet() : Data.Copy();
			DataTable InOperation = QueryDataSet.Tables.Add("InOperation");
			InOperation.Columns.Add("ObjectCode");
			InOperation.Columns.Add("JudgeCode");
			InOperation.Rows.Add(ObjectCode, JudgeCode);
			// A null condition still yields an empty QueryCondition table. The copy detaches the
			// table from any DataSet it belongs to, which lets it be added here, and the rename
			// leaves the caller's table name untouched.
			DataTable QueryCondition = Condition == null ? new ConsultQueryParameter() : Condition.Copy();
			QueryCondition.TableName = "QueryCondition";
			QueryDataSet.Tables.Add(QueryCondition);
			return StaticVariable.sZENLEREXWebService.Execute(QueryDataSet, ref ReturnDataSet);
		}

		/// <summary>
		/// 当前操作员是否拥有权限 KeyString；没有时提示。
		/// </summary>
		public static bool Security(string KeyString)
		{
			DataSet ReturnDataSet = null;
			// Needs SignIn to have set OperationUserCode; a failed call and a missing right row
			// both end in the warning.
			if (ServerOperation("System_UserRight", new ConsultQueryParameter("UserCode", StaticVariable.OperationUserCode, "RightCode", KeyString), null, ref ReturnDataSet)
				&& ReturnDataSet.Tables["ReturnTable"].Rows.Count > 0)
				return true;
			MessageWindow.Show("对不起，您没有此项操作的权限！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return false;
		}

		/// <summary>
		/// 金额：2 位小数（Math.Round 不补位，加 0.00 使其总是 2 位）
		/// </summary>
		public static decimal MoneyDeci(decimal Value)
		{
			// Adding 0.00m raises the decimal scale to at least 2: 7m becomes 7.00, and 2.345m
			// rounds to 2.35.
			return Math.Round(Value, 2, MidpointRounding.AwayFromZero) + 0.00m;
		}

		/// <summary>
		/// 单价：4 位小数
		/// </summary>
		public static decimal UnitPriceDeci(decimal Value)
		{
			// Half away from zero: 1.00005 becomes 1.0001 and -1.00005 becomes -1.0001.
			return Math.Round(Value, 4, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// 数量：4 位小数
		/// </summary>
		public static decimal NumberDeci(decimal Value)
		{
			return Math.Round(Value, 4, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// 在容器中（含下级）按名称查找控件，找不到时为 null
		/// </summary>
		public static Control FindControl(Control Container, string ControlName)
		{
			// Searches all descendants and returns the first match; ControlCollection.Find throws
			// when ControlName is null or empty.
			Control[] Found = Container.Controls.Find(ControlName, true);
			return Found.Length > 0 ? Found[0] : null;
		}
	}
}
