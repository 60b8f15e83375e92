/*
 * A list form for quote bills. Its toolbar and keyboard shortcuts open Cg_QuoteBill to add a bill,
 * browse one or copy one, and they can also run a query or refresh the grid. Each toolbar click is
 * dispatched by the button's Tag string, and SecurityOperation checks that Tag first. Browse and
 * copy read the current grid row, while add does not. Every path that opens a bill first calls
 * UpdateBrowseRowQueryCondition, then passes BrowseRowQueryCondition and QueryReturnTable to the
 * bill form. Queries take their condition from the Cg_QuoteQc dialog.
 */
namespace ZENLEREX.Client.Cg
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using ZENLEREX.Win.Frm;
	using ZENLEREX.Win.Common;
	using ZENLEREX.Client.Cg;

	public class Cg_QuoteList : ZENLEREX.Win.Frm.FrmList
	{
		/// <summary>
		/// The click handler, the key handler and SecurityOperation all compare these buttons' Tag
		/// strings, so a changed Tag must be changed in all three places.
		/// </summary>
		private System.Windows.Forms.ToolBarButton AddButton;
		private System.Windows.Forms.ToolBarButton ExitButton;
		private System.Windows.Forms.ToolBarButton CopyButton;
		private System.Windows.Forms.ToolBarButton RefreshButton;
		private System.Windows.Forms.ToolBarButton SysHelpButton;
		private System.Windows.Forms.ToolBarButton toolBarButton5;
		private System.Windows.Forms.ToolBarButton toolBarButton4;
		private System.Windows.Forms.ToolBarButton BrowseButton;
		private System.Windows.Forms.ToolBarButton QueryButton;
		private System.ComponentModel.IContainer components = null;

		public Cg_QuoteList()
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Cg_QuoteList));
			this.CopyButton = new System.Windows.Forms.ToolBarButton();
			this.AddButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton5 = new System.Windows.Forms.ToolBarButton();
			this.RefreshButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
			this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
			this.ExitButton = new System.Windows.Forms.ToolBarButton();
			this.BrowseButton = new System.Windows.Forms.ToolBarButton();
			this.QueryButton = new System.Windows.Forms.ToolBarButton();
			((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).BeginInit();
			this.SuspendLayout();
			// 
			// gridQuery1
			// 
			this.gridQuery1.Name = "gridQuery1";
			this.gridQuery1.Rows.Count = 2;
			this.gridQuery1.Rows.DefaultSize = 18;
			this.gridQuery1.Tree.Style = C1.Win.C1FlexGrid.TreeStyleFlags.None;
			this.gridQuery1.DoubleClick += new System.EventHandler(this.gridBaseSetQuery_DoubleClick);
			// 
			// toolBarBase
			// 
			this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						   this.BrowseButton,
																						   this.CopyButton,
																						   this.AddButton,
																						   this.toolBarButton5,
																						   this.QueryButton,
																						   this.RefreshButton,
																						   this.toolBarButton4,
																						   this.SysHelpButton,
																						   this.ExitButton});
			this.toolBarBase.Name = "toolBarBase";
			this.toolBarBase.Size = new System.Drawing.Size(1176, 43);
			this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.BaseSettoolBar_ButtonClick);
			// 
			// imageListBase
			// 
			this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
			// 
			// TitleBar
			// 
			this.TitleBar.Name = "TitleBar";
			// 
			// CopyButton
			// 
			this.CopyButton.ImageIndex = 7;
			this.CopyButton.Tag = "CopyButton";
			this.CopyButton.Text = "复制";
			this.CopyButton.ToolTipText = "通过复制当前单据内容来新增一张单据(Ctrl+C)";
			// 
			// AddButton
			// 
			this.AddButton.ImageIndex = 3;
			this.AddButton.Tag = "AddButton";
			this.AddButton.Text = "新增";
			this.AddButton.ToolTipText = "新增一张单据(F5)";
			// 
			// toolBarButton5
			// 
			this.toolBarButton5.Pushed = true;
			this.toolBarButton5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// RefreshButton
			// 
			this.RefreshButton.ImageIndex = 8;
			this.RefreshButton.Tag = "RefreshButton";
			this.RefreshButton.Text = "刷新";
			this.RefreshButton.ToolTipText = "刷新当前表格内容";
			// 
			// toolBarButton4
			// 
			this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// SysHelpButton
			// 
			this.SysHelpButton.ImageIndex = 9;
			this.SysHelpButton.Tag = "SysHelpButton";
			this.SysHelpButton.Text = "帮助";
			this.SysHelpButton.ToolTipText = "系统帮助信息(F1)";
			// 
			// ExitButton
			// 
			this.ExitButton.ImageIndex = 10;
			this.ExitButton.Tag = "ExitButton";
			this.ExitButton.Text = "退出";
			// 
			// BrowseButton
			// 
			this.BrowseButton.ImageIndex = 6;
			this.BrowseButton.Tag = "BrowseButton";
			this.BrowseButton.Text = "浏览";
			this.BrowseButton.ToolTipText = "浏览当前单据详细内容";
			// 
			// QueryButton
			// 
			this.QueryButton.ImageIndex = 11;
			this.QueryButton.Tag = "QueryButton";
			this.QueryButton.Text = "查询";
			this.QueryButton.ToolTipText = "查询(Ctrl+F)";
			// 
			// Cg_QuoteList
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BrowseQueryConditionColmnsCode = "QuoteMainID";
			this.ClientSize = new System.Drawing.Size(592, 323);
			this.InputControlsStylesCode = "Cg_QuoteList";
			this.Name = "Cg_QuoteList";
			this.QueryReturnTableName = "ReturnTable";
			this.ServerQueryOperationObjectCode = "Cg_QuoteList_ConditionQuery";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Cg_QuoteList_KeyDown);
			((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region 方法

		/// <summary>
		/// 新增
		/// </summary>
		private void AddRowOperation()
		{
			// This call runs before the bill form is built, so the BrowseRowQueryCondition handed
			// over below is already updated.
			UpdateBrowseRowQueryCondition();

			Cg_QuoteBill _CgQuoteBill = new Cg_QuoteBill();
			_CgQuoteBill.QueryCondition = BrowseRowQueryCondition;
			_CgQuoteBill.QueryData = QueryReturnTable;
			// State 0 is the same value the copy path passes, except that here Copy is left at its
			// default.
			_CgQuoteBill.OperationState = 0;
			// Inside an MDI parent the bill opens as a non-blocking child window; otherwise
			// ShowDialog blocks until it closes.
			if (this.MdiParent != null)
			{
				_CgQuoteBill.MdiParent = this.MdiParent;
				_CgQuoteBill.Show();
			}
			else _CgQuoteBill.ShowDialog();
		}

		/// <summary>
		/// 浏览列表行记录
		/// </summary>
		/// <param name="OperationState">操作状态</param>
		/// <param name="Copy">是否是复制</param>
		private void BrowseRowOperation(int OperationState, bool Copy)
		{
			// This returns when the grid has only header rows (with one fixed row, Count 1 equals
			// Fixed 1) or when the cursor sits on the last header row (Row 0 when Fixed is 1).
			if (gridQuery1.Rows.Count == gridQuery1.Rows.Fixed || gridQuery1.Row == gridQuery1.Rows.Fixed - 1)
				return;

			// A row whose QuoteMainID cell is null or "0" has no bill to open.
			if (gridQuery1[gridQuery1.Row, BrowseQueryConditionColmnsCode] == null ||
				gridQuery1[gridQuery1.Row, BrowseQueryConditionColmnsCode].ToString().Trim() == "0")
				return;

			UpdateBrowseRowQueryCondition();

			Cg_QuoteBill _CgQuoteBill = new Cg_QuoteBill();
			_CgQuoteBill.Copy = Copy;
			_CgQuoteBill.QueryCondition = BrowseRowQueryCondition;
			_CgQuoteBill.OperationState = OperationState;
			_CgQuoteBill.QueryData = QueryReturnTable;
			if (this.MdiParent != null)
			{
				_CgQuoteBill.MdiParent = this.MdiParent;
				_CgQuoteBill.Show();
			}
			else _CgQuoteBill.ShowDialog();
		}

		/// <summary>
		/// 查询
		/// </summary>
		private void QueryButtonOperation(bool bShowDialog)
		{
			// The dialog's condition is taken only if it is non-null after the dialog closes. The
			// title bar is then updated and the query is run.
			if (bShowDialog)
			{
				Cg_QuoteQc _Cg_QuoteQc = new Cg_QuoteQc();
				_Cg_QuoteQc.ShowDialog();
				if (_Cg_QuoteQc.QueryCondition != null)
				{
					QueryCondition = _Cg_QuoteQc.QueryCondition;
					CommonProcess _CommonProcess = new CommonProcess();
					_CommonProcess.BrowseRowData(this.TitleBar, "QueryCondition", _Cg_QuoteQc.TitleCondition);
						
					if (QueryCondition != null)
						QueryOperation();
				}
				// The dialog is disposed whether or not a condition was returned.
				_Cg_QuoteQc.Dispose();
			}
			else
			{
				// Refresh reruns the query only when an earlier query already set QueryCondition.
				if (QueryCondition != null)
					QueryOperation();
			}
		}
		
		#endregion

		#region 事件
		
		private void gridBaseSetQuery_DoubleClick(object sender, System.EventArgs e)
		{
			BrowseRowOperation(2, false);
		}

		private void BaseSettoolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if (e.Button.Tag == null)
				return;

			// The permission check runs before dispatch. A denied Copy or Add stops here.
			if (!SecurityOperation(sender, e.Button.Tag.ToString()))
				return;

			switch (e.Button.Tag.ToString())
			{
				case "CopyButton":
					BrowseRowOperation(0, true);
					break;
				case "AddButton":
					AddRowOperation();
					break;
				case "BrowseButton":
					BrowseRowOperation(2, false);
					break;
				case "RefreshButton":
					QueryButtonOperation(false);
					break;
				case "SysHelpButton":
					SendKeys.Send("{F1}");
					break;
				case "ExitButton":
					this.Close();
					break;
				case "QueryButton":
					QueryButtonOperation(true);
					break;
			}
		}

		private void Cg_QuoteList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.F5:
					if (AddButton.Enabled)
					{
                        if (!SecurityOperation(sender, AddButton.Tag.ToString()))
                            return;

						AddRowOperation();
					}
					break;
				// Ctrl+F has no permission check. SecurityOperation would return true for
				// QueryButton anyway.
				case Keys.F:
					if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
					{
						if (QueryButton.Enabled)
							QueryButtonOperation(true);
					}
					break;
				case Keys.C:
					if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
					{
						if (CopyButton.Enabled)
						{
							if (!SecurityOperation(sender, CopyButton.Tag.ToString()))
								return;

							BrowseRowOperation(0, true);
						}
					}
					break;
			}
		}

		#endregion

		#region 权限管理

		/// <summary>
		/// 权限管理操作
		/// </summary>
		private bool SecurityOperation(object sender, string KeyString)
		{
			// An empty key always passes.
			if (KeyString == "")
				return true;

			//1.定义需要权限控制的按钮
			string Cg_QuoteBill_Edit = "Cg_QuoteBill_Edit";

			//2.根据需要控制的按钮在该区域执行判断是否拥有控制权,如果有控制权则执行相应操作,否则提示无权控制信息
			switch (KeyString)
			{
				case "CopyButton":
					return CommonFunction.Security(Cg_QuoteBill_Edit);
				case "AddButton":
					return CommonFunction.Security(Cg_QuoteBill_Edit);
			}

			// Any tag other than Copy and Add, including unknown ones, is allowed.
			return true;
		}

		#endregion
	}
} 
