/*
 * Adds bill handling on top of FrmBase. OperationState switches between new (0), edit (1) and
 * browse (2), resetting and locking the inputs. QueryCondition holds the key of the bill to load:
 * QueryOperation loads it, SaveOperation and DeleteOperation point it at the saved or the next
 * bill, and the page methods move it through QueryData. Bill data travels as a DataSet with a
 * header table named MainTableName and a detail table named Grid, built by GetBillData and shown
 * by BillBrowseData. Navigation only changes QueryCondition, so the caller must run QueryOperation
 * to load the bill.
 */
using System;
using System.Data;
using System.Windows.Forms;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Win.Frm
{
	/// <summary>
	/// 单据窗体：表头录入控件与表格 GridInputName；操作状态 0 新增、1 修改、2 浏览；
	/// 保存、删除、审核、单据号与首张/上张/下张/末张定位都经应用服务器。
	/// </summary>
	public class FrmBill : FrmBase
	{
		public string BillCodeObjectCode { get; set; }
		public string BillIdNumberCode { get; set; }
		public string BillIDObjectCode { get; set; }
		public string CheckObjectCode { get; set; }
		public string GetKyYearPeriodDateObjectCode { get; set; }
		/// <summary>
		/// Names both the input that holds the bill key and the QueryData column with that key;
		/// save and navigation build a one-row QueryCondition from it.
		/// </summary>
		public string QueryConditionObjectCode { get; set; }
		public string ServerAbandonCheckOperationObjectCode { get; set; }
		public string ServerCheckOperationObjectCode { get; set; }
		public string ServerDelOperationObjectCode { get; set; }
		public string ServerInsertOperationObjectCode { get; set; }
		public string ServerUpdateOperationObjectCode { get; set; }
		public string GridInputName { get; set; } = "Grid";
		public string MainTableName { get; set; } = "MainTable";

		/// <summary>
		/// 复制：装入的单据保留新单据号，不带审核信息
		/// </summary>
		public bool Copy { get; set; }

		/// <summary>
		/// 列表的查询结果，供首张/上张/下张/末张定位
		/// </summary>
		public DataTable QueryData { get; set; }

		public event EventHandler OperationStateChange;
		/// <summary>
		/// Starts as browse, but the setter has not run, so the inputs are locked only once
		/// OperationState is assigned.
		/// </summary>
		private int _OperationState = 2;

		public int OperationState
		{
			get { return _OperationState; }
			set
			{
				_OperationState = value;
				// value must be 0, 1 or 2, because it also indexes the state names. New clears the
				// inputs first, and only browse locks them.
				if (value == 0)
					InputControlResume();
				SetInputReadOnly(value == 2);
				if (StateExplain)
					Text = Text.Split('-')[0] + "---" + new string[] { "新增", "修改", "浏览" }[value];
				if (OperationStateChange != null)
					OperationStateChange(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// 按 QueryCondition 查询单据；条件无值时不查询，返回 false 且 ReturnDataSet 为 null
		/// </summary>
		public bool QueryOperation(string ObjectCode, ref DataSet ReturnDataSet)
		{
			ReturnDataSet = null;
			// Rows whose Value is empty or null do not count: a condition (BillID, "") sends
			// nothing, and ReturnDataSet stays null.
			if (QueryCondition == null || QueryCondition.Select("Value <> ''").Length == 0)
				return false;
			return CommonFunction.ServerOperation(ObjectCode, QueryCondition, null, ref ReturnDataSet);
		}

		/// <summary>
		/// 显示单据：表头取 MainTableName 表首行的同名列；非引用时表格取 Grid 表
		/// </summary>
		public void BillBrowseData(DataSet BillDataSet, bool Refer)
		{
			DataTable Main = BillDataSet.Tables[MainTableName];
			if (Main != null && Main.Rows.Count > 0)
				foreach (Control Input in InputControls)
				{
					// Inputs without a matching header column keep their value. When Copy is set,
					// the key, the bill number and every input whose name starts with Check are
					// skipped, so the copy keeps its new number and carries no check data.
					if (!Main.Columns.Contains(Input.Name)
						|| (Copy && (Input.Name == BillIDObjectCode || Input.Name == BillCodeObjectCode || Input.Name.StartsWith("Check"))))
						continue;
					object Value = Main.Rows[0][Input.Name];
					if (Input is InputComboBox)
						((InputComboBox)Input).SelectedValue = Value.ToString();
					else
						Input.Text = Value.ToString();
				}
			// With Refer set, only the header is loaded and the grid keeps its rows.
			if (!Refer)
				((GridInput)FindControl(GridInputName)).GridDataSource = BillDataSet.Tables["Grid"];
		}

		public void BillInputControlResume()
		{
			InputControlResume();
		}

		public bool BillDataValidity()
		{
			// The grid check runs only when the header passes, and it ends the grid's open edit.
			return InputDataValidity() && ((GridInput)FindControl(GridInputName)).DataValidity();
		}

		/// <summary>
		/// 单据数据：MainTableName 表（表头）与 Grid 表（有数据的行）
		/// </summary>
		public DataSet GetBillData
		{
			get
			{
				DataSet BillDataSet = new DataSet();
				DataTable Main = BillDataSet.Tables.Add(MainTableName);
				foreach (Control Input in InputControls)
					Main.Columns.Add(Input.Name);
				DataRow Row = Main.Rows.Add();
				foreach (Control Input in InputControls)
					Row[Input.Name] = InputValue(Input);
				// GridDataSource returns a new table, so renaming it and adding it here leaves the
				// grid untouched. The name Grid matches what BillBrowseData reads.
				DataTable Grid = ((GridInput)FindControl(GridInputName)).GridDataSource;
				Grid.TableName = "Grid";
				BillDataSet.Tables.Add(Grid);
				return BillDataSet;
			}
		}

		/// <summary>
		/// 保存；成功后 QueryCondition 指向所存单据
		/// </summary>
		public bool SaveOperation(string ObjectCode, DataSet BillDataSet, ref DataSet ReturnDataSet)
		{
			if (!CommonFunction.ServerOperation(ObjectCode, null, BillDataSet, ref ReturnDataSet))
				return false;
			// On success the condition points at the key now shown in the key input, so
			// QueryOperation reloads the saved bill. A failed save leaves QueryCondition as it
			// was.
			QueryCondition = new ConsultQueryParameter(QueryConditionObjectCode, FindControl(QueryConditionObjectCode).Text.Trim());
			return true;
		}

		/// <summary>
		/// 删除当前单据；成功后 QueryCondition 指向 QueryData 中的下一张（无则上一张，再无则 null）
		/// </summary>
		public bool DeleteOperation(string ObjectCode, ref DataSet ReturnDataSet)
		{
			if (!CommonFunction.ServerOperation(ObjectCode, QueryCondition, null, ref ReturnDataSet))
				return false;
			// The position is taken before the row is removed. With QueryData A, B, C: deleting B
			// (index 1) leaves A, C and moves to C; deleting C (index 2) moves to B; deleting the
			// only row leaves QueryCondition null.
			int Index = QueryDataIndex();
			QueryCondition = null;
			if (Index >= 0)
			{
				QueryData.Rows.RemoveAt(Index);
				MovePage(Math.Min(Index, QueryData.Rows.Count - 1));
			}
			return true;
		}

		public bool CheckOperation(string ObjectCode, DataTable Condition, ref DataSet ReturnDataSet)
		{
			return CommonFunction.ServerOperation(ObjectCode, Condition, null, ref ReturnDataSet);
		}

		public bool PublicServerOperation(string ObjectCode, DataTable Condition, ref DataSet ReturnDataSet)
		{
			return CommonFunction.ServerOperation(ObjectCode, Condition, null, ref ReturnDataSet);
		}

		/// <summary>
		/// 取新单据的主键与单据号
		/// </summary>
		public bool GetBillIdCode(string CompanyID, string BillIdNumberCode, string BillDate, string Prefix, bool Temporary, ref string BillId, ref string BillCode)
		{
			DataSet ReturnDataSet = null;
			// The server returns one ReturnTable row with BillId and BillCode. On failure the
			// error is shown and both ref values stay unchanged.
			if (!CommonFunction.ServerOperation("System_GetBillIdCode", new ConsultQueryParameter("CompanyID", CompanyID, "BillIdNumberCode", BillIdNumberCode, "BillDate", BillDate), null, ref ReturnDataSet))
			{
				ShowException(ReturnDataSet);
				return false;
			}
			BillId = ReturnDataSet.Tables["ReturnTable"].Rows[0]["BillId"].ToString();
			BillCode = ReturnDataSet.Tables["ReturnTable"].Rows[0]["BillCode"].ToString();
			return true;
		}

		#region 单据定位

		/// <summary>
		/// 当前单据在 QueryData 中的位置，不在其中为 -1
		/// </summary>
		private int QueryDataIndex()
		{
			if (QueryData == null)
				return -1;
			// Compares the trimmed key in the key input with the trimmed QueryData column, and the
			// first match wins.
			string BillId = FindControl(QueryConditionObjectCode).Text.Trim();
			for (int i = 0; i < QueryData.Rows.Count; i++)
				if (QueryData.Rows[i][QueryConditionObjectCode].ToString().Trim() == BillId)
					return i;
			return -1;
		}

		/// <summary>
		/// QueryCondition 指向 QueryData 的第 Index 张；未移动时为 false
		/// </summary>
		private bool MovePage(int Index)
		{
			// Out-of-range targets and the current position give false. With three rows and the
			// current bill at index 0, TopPage asks for -1 and fails, while DownPage asks for 1
			// and succeeds. When the current bill is not in QueryData, DownPage goes to index 0.
			if (QueryData == null || Index < 0 || Index >= QueryData.Rows.Count || Index == QueryDataIndex())
				return false;
			QueryCondition = new ConsultQueryParameter(QueryConditionObjectCode, QueryData.Rows[Index][QueryConditionObjectCode].ToString());
			return true;
		}

		public bool HeadPage()
		{
			return MovePage(0);
		}

		public bool TopPage()
		{
			return MovePage(QueryDataIndex() - 1);
		}

		public bool DownPage()
		{
			return MovePage(QueryDataIndex() + 1);
		}

		public bool EndPage()
		{
			return MovePage(QueryData == null ? -1 : QueryData.Rows.Count - 1);
		}

		#endregion
	}
}
