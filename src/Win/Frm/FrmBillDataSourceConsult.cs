/*
 * A picker dialog. The query button runs ServerQuery with the conditions typed into the inputs and
 * shows the result in the grid named GridName. The select-all and clear-all buttons set the Select
 * column of every data row, and cancel closes the form.
 */
using System.Data;
using System.Windows.Forms;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Win.Frm
{
	/// <summary>
	/// 单据引用窗体：按录入的条件查询，勾选的行由子类放入 SelectData。
	/// </summary>
	public class FrmBillDataSourceConsult : FrmBase
	{
		protected Button QueryButton;
		protected Button AllSelectButton;
		protected Button AllClearButton;
		protected Button OkButton;
		protected Button CancelOperationButton;

		/// <summary>
		/// 表格名称
		/// </summary>
		public string GridName { get; set; } = "Grid";

		/// <summary>
		/// 选定的数据
		/// </summary>
		public DataSet SelectData;

		public FrmBillDataSourceConsult()
		{
			QueryButton = CreateButton("查询");
			AllSelectButton = CreateButton("全选");
			AllClearButton = CreateButton("全清");
			OkButton = CreateButton("确定");
			CancelOperationButton = CreateButton("取消");
			QueryButton.Click += delegate { QueryOperation(); };
			AllSelectButton.Click += delegate { SelectAll(true); };
			AllClearButton.Click += delegate { SelectAll(false); };
			CancelOperationButton.Click += delegate { Close(); };
			StartPosition = FormStartPosition.CenterScreen;
			Text = "引用";
		}

		private void SelectAll(bool Select)
		{
			GridInput Grid = (GridInput)FindControl(GridName);
			// Covers the rows up to the last non-empty one. The grid needs a Select column, and
			// GridDataSource afterwards returns only the rows set to true here.
			for (int r = Grid.Rows.Fixed; r < Grid.Rows.Fixed + Grid.AvailabilityDataRows; r++)
				Grid[r, "Select"] = Select;
		}

		private void QueryOperation()
		{
			string Title = "";
			DataTable Table = ServerQuery(InputQueryCondition(ref Title));
			if (Table != null)
				((GridInput)FindControl(GridName)).GridDataSource = Table;
		}
	}
}
