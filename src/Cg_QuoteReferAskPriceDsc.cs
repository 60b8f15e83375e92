/*
 * A reference window for picking ask-price bill entries for a quote bill. It queries
 * "Cg_QuoteBill_ReferAskPriceQuery" and shows the rows in the base form's input grid. Clicking a
 * row, or pressing Space, copies that row's Select value to every row with the same
 * AskPriceMainID. OK then hands the grid's table back through SelectData.
 */
namespace ZENLEREX.Client.Cg
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Data;
	using System.Windows.Forms;
	using C1.Win.C1FlexGrid;

	using ZENLEREX.Win.Frm;
	using ZENLEREX.Win.Common;
	using ZENLEREX.Win.UserControl;

	public class Cg_QuoteReferAskPriceDsc : ZENLEREX.Win.Frm.FrmBillDataSourceConsult
	{
		/// <summary>
		/// 关联当前数据输入网格
		/// </summary>
		private ZENLEREX.Win.UserControl.GridInput _GridInput;
		private System.ComponentModel.Container components = null;

		public Cg_QuoteReferAskPriceDsc()
			: base()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();

		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows 窗体设计器生成的代码

		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// AllSelectButton
			// 
			this.AllSelectButton.Name = "AllSelectButton";
			// 
			// AllClearButton
			// 
			this.AllClearButton.Name = "AllClearButton";
			// 
			// OkButton
			// 
			this.OkButton.Name = "OkButton";
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// CancelOperationButton
			// 
			this.CancelOperationButton.Name = "CancelOperationButton";
			// 
			// QueryButton
			// 
			this.QueryButton.Name = "QueryButton";
			// 
			// Cg_QuoteReferAskPriceDsc
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(592, 325);
			this.InputTextStylesCode = "Cg_QuoteReferAskPriceDsc";
			this.Name = "Cg_QuoteReferAskPriceDsc";
			this.QueryReturnTableName = "ReturnTable";
			this.ServerQueryOperationObjectCode = "Cg_QuoteBill_ReferAskPriceQuery";
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Cg_QuoteReferAskPriceDsc_KeyUp);
			this.Load += new System.EventHandler(this.Cg_QuoteReferAskPriceDsc_Load);
			this.ResumeLayout(false);

		}
		#endregion

		#region 事件

		private void OkButton_Click(object sender, System.EventArgs e)
		{
			// Invalid grid data stops the OK action without closing the window.
			if (!((GridInput)FindControl(GridName)).DataValidity())
				return;
			DataTable _TempDataTable = ((GridInput)FindControl(GridName)).GridDataSource;
			// With no rows, an error message is shown and the window stays open.
			if (_TempDataTable.Rows.Count == 0)
				MessageWindow.Show("请选定一条询价单分录！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			else
			{
				// A new DataSet wrapping the grid's table becomes SelectData, which the caller
				// reads after the window closes.
				SelectData = new DataSet();
				SelectData.Tables.Add(_TempDataTable);
				this.Close();
			}
		}

		private void Cg_QuoteReferAskPriceDsc_Load(object sender, System.EventArgs e)
		{
			_GridInput = (GridInput)FindControl(GridName);
			// The grid is found once at load time and cached, so both the click handler and the
			// Space key reuse it.
			_GridInput.Click +=new EventHandler(_GridInput_Click);
		}


		private void _GridInput_Click(object sender, System.EventArgs e)
		{
			if (_GridInput.AvailabilityDataRows > 0)
			{
				int rowIndex = _GridInput.Row;
				if (_GridInput[rowIndex, "Select"] != null)
				{
					bool bChecked = bool.Parse(_GridInput[rowIndex, "Select"].ToString());
					int i = int.Parse(_GridInput[rowIndex, "AskPriceMainID"].ToString());
					// For example, if a checked row has AskPriceMainID 7, every data row from the
					// first non-fixed row through AvailabilityDataRows whose ID is 7 is set to
					// checked.
					for (int r = _GridInput.Rows.Fixed; r <= _GridInput.AvailabilityDataRows; r++)
					{
						int j = int.Parse(_GridInput[r, "AskPriceMainID"].ToString());
						if (j == i)
							_GridInput[r, "Select"] = bChecked;
					}
				}
			}
		}
		#endregion

		private void Cg_QuoteReferAskPriceDsc_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Space:
					// The handler ignores its arguments, so null is passed.
					_GridInput_Click(null, null);
					break;
			}
		}
	}
}
