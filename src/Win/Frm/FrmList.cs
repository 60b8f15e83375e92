/*
 * A list form stacked as toolbar, input panel, a title bar holding a label named QueryCondition,
 * and a read-only grid filling the rest. QueryOperation runs the form's query with QueryCondition
 * and shows the result. UpdateBrowseRowQueryCondition turns the grid's current row into a one-row
 * condition.
 */
using System.Data;
using System.Windows.Forms;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Win.Frm
{
	/// <summary>
	/// 列表窗体：标题栏显示查询条件，表格显示查询结果。
	/// </summary>
	public class FrmList : FrmBase
	{
		protected GridInput gridQuery1 = new GridInput();
		protected Panel TitleBar = new Panel();

		/// <summary>
		/// 当前行的查询条件（BrowseQueryConditionColmnsCode 列的值）
		/// </summary>
		public DataTable BrowseRowQueryCondition = new ConsultQueryParameter();
		public string BrowseQueryConditionColmnsCode { get; set; }

		/// <summary>
		/// 查询结果
		/// </summary>
		public DataTable QueryReturnTable;

		public FrmList()
		{
			Label QueryConditionLabel = new Label();
			QueryConditionLabel.Name = "QueryCondition";
			QueryConditionLabel.Dock = DockStyle.Fill;
			QueryConditionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			TitleBar.Controls.Add(QueryConditionLabel);
			TitleBar.Height = 24;
			TitleBar.Dock = DockStyle.Top;
			Controls.Add(TitleBar);
			TitleBar.BringToFront();
			gridQuery1.Dock = DockStyle.Fill;
			gridQuery1.AllowEditing = false;
			Controls.Add(gridQuery1);
			// Brought to front last, so it docks after the title bar and fills the remaining
			// space.
			gridQuery1.BringToFront();
		}

		protected void UpdateBrowseRowQueryCondition()
		{
			BrowseRowQueryCondition.Rows.Clear();
			// Always exactly one row: the column name and the current row's value, or null when
			// the cursor is on a fixed row.
			BrowseRowQueryCondition.Rows.Add(BrowseQueryConditionColmnsCode,
				gridQuery1.Row < gridQuery1.Rows.Fixed ? null : gridQuery1[gridQuery1.Row, BrowseQueryConditionColmnsCode]);
		}

		/// <summary>
		/// 按 QueryCondition 查询并显示
		/// </summary>
		protected void QueryOperation()
		{
			DataTable Table = ServerQuery(QueryCondition);
			// A failed query keeps the previous QueryReturnTable and grid contents.
			if (Table != null)
			{
				QueryReturnTable = Table;
				gridQuery1.GridDataSource = Table;
			}
		}
	}
}
