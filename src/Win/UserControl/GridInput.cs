/*
 * Extends C1FlexGrid for data entry. Empty cells hold null, trailing empty rows are trimmed, and
 * one blank row is kept while KeepNewRow is set; GridDataSource moves data to and from a
 * DataTable. Every edit and every load recomputes the totals of SumColumns into SumLabel, which
 * the owning form docks below the grid.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;

namespace ZENLEREX.Win.UserControl
{
	/// <summary>
	/// 录入表格：空值为 null；编辑状态下末尾保留一个空行；合计列的合计显示在表格下方。
	/// </summary>
	public class GridInput : C1FlexGrid
	{
		public delegate void RowChangeEventHandler(object sender, RowChangeEventArgs e);

		public class RowChangeEventArgs : EventArgs
		{
			public int Row;
			public string ColumnName;

			public RowChangeEventArgs(int Row, string ColumnName)
			{
				this.Row = Row;
				this.ColumnName = ColumnName;
			}
		}

		/// <summary>
		/// 用户修改单元格后
		/// </summary>
		public event RowChangeEventHandler CellEditChange;

		/// <summary>
		/// 引用数据期间不把数据当作用户修改
		/// </summary>
		public bool ReferenceDataOperation;

		/// <summary>
		/// 合计列名称
		/// </summary>
		public ArrayList SumColumns = new ArrayList();

		/// <summary>
		/// 合计显示
		/// </summary>
		public Label SumLabel = new Label();

		/// <summary>
		/// 末尾保留一个空行供录入新行（单据的新增、修改状态）
		/// </summary>
		public bool KeepNewRow;

		public GridInput()
		{
			// Starts with only fixed rows and columns; FrmBase appends the columns from the style
			// file.
			Cols.Count = Cols.Fixed;
			Rows.Count = Rows.Fixed;
			SumLabel.Dock = DockStyle.Bottom;
		}

		protected override void OnAfterEdit(int row, int col)
		{
			base.OnAfterEdit(row, col);
			// Edits made while ReferenceDataOperation is set raise no event. KeepEmptyRow then
			// adds a new blank row once the blank one has been typed into.
			if (!ReferenceDataOperation && CellEditChange != null)
				CellEditChange(this, new RowChangeEventArgs(row, Cols[col].Name));
			KeepEmptyRow();
			SumOperation();
		}

		/// <summary>
		/// 有数据的行数（到最后一个有数据的行为止）
		/// </summary>
		public int AvailabilityDataRows
		{
			get
			{
				int Count = Rows.Count;
				// Counts back from the end, so empty rows between data rows still count. With one
				// fixed row, rows 1 and 3 filled and rows 2 and 4 empty, the result is 3.
				while (Count > Rows.Fixed && RowIsEmpty(Count - 1))
					Count--;
				return Count - Rows.Fixed;
			}
		}

		private bool RowIsEmpty(int Row)
		{
			// Only null counts as empty.
			for (int c = Cols.Fixed; c < Cols.Count; c++)
				if (this[Row, c] != null)
					return false;
			return true;
		}

		/// <summary>
		/// 去掉末尾的空行，KeepNewRow 时再保留一个
		/// </summary>
		public void KeepEmptyRow()
		{
			// For example, one fixed row and three data rows give Rows.Count 5 with KeepNewRow
			// set, and 4 without it.
			Rows.Count = Rows.Fixed + AvailabilityDataRows + (KeepNewRow ? 1 : 0);
		}

		/// <summary>
		/// 取：有数据的行（有 Select 列时只取选中的行）；设：按列名（不分大小写）装入数据表的拷贝。
		/// </summary>
		public DataTable GridDataSource
		{
			get
			{
				DataTable Table = new DataTable(Name);
				for (int c = Cols.Fixed; c < Cols.Count; c++)
					Table.Columns.Add(Cols[c].Name, Cols[c].DataType);
				Column SelectColumn = Cols["Select"];
				for (int r = Rows.Fixed; r < Rows.Fixed + AvailabilityDataRows; r++)
				{
					// With a Select column, only rows whose Select cell is exactly true are
					// returned; null cells stay DBNull.
					if (SelectColumn != null && !true.Equals(this[r, SelectColumn.Index]))
						continue;
					DataRow NewRow = Table.NewRow();
					for (int c = Cols.Fixed; c < Cols.Count; c++)
						if (this[r, c] != null)
							NewRow[c - Cols.Fixed] = this[r, c];
					Table.Rows.Add(NewRow);
				}
				return Table;
			}
			set
			{
				Rows.Count = Rows.Fixed + value.Rows.Count;
				for (int r = 0; r < value.Rows.Count; r++)
					for (int c = Cols.Fixed; c < Cols.Count; c++)
					{
						// The source is only read. Each grid column takes the source column of the
						// same name, found without regard to case when names are unique; a missing
						// column gives null.
						DataColumn Source = value.Columns[Cols[c].Name];
						object Value = Source == null ? null : value.Rows[r][Source];
						// DBNull and blank strings become null. Other values are converted with
						// the invariant culture, so "12.5" fills a Decimal column as 12.5 in any
						// locale.
						if (Value == DBNull.Value || (Value is string && ((string)Value).Trim() == ""))
							Value = null;
						this[Rows.Fixed + r, c] = Value == null ? null : Convert.ChangeType(Value, Cols[c].DataType, CultureInfo.InvariantCulture);
					}
				KeepEmptyRow();
				SumOperation();
			}
		}

		/// <summary>
		/// 计算并显示合计列的合计
		/// </summary>
		public void SumOperation()
		{
			string Text = "";
			foreach (string Name in SumColumns)
			{
				decimal Sum = 0;
				// Every non-fixed row is summed and nulls are skipped. For example, column Amount
				// with caption Amt holding 10 and 2.5 shows "合计  Amt: 12.5"; with no sum columns
				// the label is empty.
				for (int r = Rows.Fixed; r < Rows.Count; r++)
					if (this[r, Name] != null)
						Sum += Convert.ToDecimal(this[r, Name]);
				Text += "  " + Cols[Name].Caption + ": " + Sum;
			}
			SumLabel.Text = Text == "" ? "" : "合计" + Text;
		}

		/// <summary>
		/// 结束编辑；录入值无效时为 false
		/// </summary>
		public bool DataValidity()
		{
			// Ends any open cell edit, so its value is in the grid before the data is read.
			return FinishEditing();
		}
	}
}
