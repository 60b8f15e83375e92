/*
 * Runs the purchase quote bill screen on top of the base bill form. Toolbar clicks and shortcut
 * keys become add, edit, save, delete, check, uncheck, browse and reference actions, and each one
 * calls a base-class server operation named by the object codes set in InitializeComponent.
 * OperationState (0 new, 1 edit, 2 browse) decides which buttons are enabled and whether the
 * AccRate field can be edited. Grid cell edits recompute a detail line's quantities and Yb
 * amounts, and GridChangeFor then derives the Bb columns from AccRate. Before a new bill is
 * inserted, ValidateQuoteBill and CloseQuoteBillOperation run in that order and share the found
 * quote ID through sQuoteMainID.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Client.Cg
{
	/// <summary>
	/// 采购报价单。
	/// </summary>

	#region Cg_QuoteBill类

	public class Cg_QuoteBill : ZENLEREX.Win.Frm.FrmBill
	{
		/// <summary>
		/// The Tag string of each toolbar button is the key that toolBarBase_ButtonClick and
		/// SecurityOperation switch on, so changing a Tag silently disconnects the button from its
		/// action and its permission check.
		/// </summary>
		private System.Windows.Forms.ToolBarButton AddButton;
		private System.Windows.Forms.ToolBarButton UpdateButton;
		private System.Windows.Forms.ToolBarButton DelButton;
		private System.Windows.Forms.ToolBarButton SaveButton;
		private System.Windows.Forms.ToolBarButton QuitButton;
		/// <summary>
		/// toolBarButton1, 2, 3 and 5 are separators with no Tag, so the click handler returns at
		/// once for them.
		/// </summary>
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		private System.Windows.Forms.ToolBarButton HeadRowButton;
		private System.Windows.Forms.ToolBarButton TopRowButton;
		private System.Windows.Forms.ToolBarButton DownRowButton;
		private System.Windows.Forms.ToolBarButton EndRowButton;
		private System.Windows.Forms.ToolBarButton toolBarButton2;
		private System.Windows.Forms.ToolBarButton ExitButton;
		private System.Windows.Forms.ToolBarButton toolBarButton3;
		private System.Windows.Forms.ToolBarButton AbandonCheckButton;
		private System.Windows.Forms.ToolBarButton CheckButton;
		private System.Windows.Forms.ToolBarButton SysHelpButton;
		private System.Windows.Forms.ToolBarButton toolBarButton5;
		private System.Windows.Forms.ToolBarButton ReferButton;
		/// <summary>
		/// Designer component container; Dispose only disposes it when it is not null.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		//变量定义

		public string sStartDate=String.Empty;
		public string sEndDate=String.Empty;
		//报价单ID
		private string sQuoteMainID=String.Empty;

		#region 构造函数
		/// <summary>
		/// Only builds the controls and wiring; loading the bill and setting button states happens
		/// in the Load handler.
		/// </summary>
		public Cg_QuoteBill()
		{
			InitializeComponent();
		}

		#endregion
		
		
		#region 释放

		/// <summary>
		/// Standard dispose pattern: managed components are released only when called with
		/// disposing true, and the base form is always disposed afterwards.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region 初始化
		/// <summary>
		/// Besides creating the buttons, this sets the base form's object codes: the header field
		/// names (QuoteCode, QuoteMainID, Checker, BillDate) and the server operation names that
		/// the base Query, Save, Delete and Check calls use. The order of the AddRange array, not
		/// the order of the field declarations, fixes the toolbar layout.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Cg_QuoteBill));
			this.AddButton = new System.Windows.Forms.ToolBarButton();
			this.UpdateButton = new System.Windows.Forms.ToolBarButton();
			this.DelButton = new System.Windows.Forms.ToolBarButton();
			this.SaveButton = new System.Windows.Forms.ToolBarButton();
			this.QuitButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			this.HeadRowButton = new System.Windows.Forms.ToolBarButton();
			this.TopRowButton = new System.Windows.Forms.ToolBarButton();
			this.DownRowButton = new System.Windows.Forms.ToolBarButton();
			this.EndRowButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
			this.ExitButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
			this.AbandonCheckButton = new System.Windows.Forms.ToolBarButton();
			this.CheckButton = new System.Windows.Forms.ToolBarButton();
			this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton5 = new System.Windows.Forms.ToolBarButton();
			this.ReferButton = new System.Windows.Forms.ToolBarButton();
			this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
			this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						   this.AddButton,
																						   this.UpdateButton,
																						   this.DelButton,
																						   this.SaveButton,
																						   this.QuitButton,
																						   this.toolBarButton3,
																						   this.ReferButton,
																						   this.toolBarButton5,
																						   this.CheckButton,
																						   this.AbandonCheckButton,
																						   this.toolBarButton1,
																						   this.HeadRowButton,
																						   this.TopRowButton,
																						   this.DownRowButton,
																						   this.EndRowButton,
																						   this.toolBarButton2,
																						   this.SysHelpButton,
																						   this.ExitButton});
			this.toolBarBase.ButtonSize = new System.Drawing.Size(27, 26);
			this.toolBarBase.Name = "toolBarBase";
			this.toolBarBase.Size = new System.Drawing.Size(678, 43);
			this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarBase_ButtonClick);
			// 
			// AddButton
			// 
			this.AddButton.ImageIndex = 0;
			this.AddButton.Tag = "AddButton";
			this.AddButton.Text = "新增";
			this.AddButton.ToolTipText = "新增一张单据(F5)";
			// 
			// UpdateButton
			// 
			this.UpdateButton.ImageIndex = 1;
			this.UpdateButton.Tag = "UpdateButton";
			this.UpdateButton.Text = "修改";
			this.UpdateButton.ToolTipText = "修改当前单据(F3)";
			// 
			// DelButton
			// 
			this.DelButton.ImageIndex = 3;
			this.DelButton.Tag = "DelButton";
			this.DelButton.Text = "删除";
			// 
			// SaveButton
			// 
			this.SaveButton.ImageIndex = 2;
			this.SaveButton.Tag = "SaveButton";
			this.SaveButton.Text = "保存";
			this.SaveButton.ToolTipText = "保存单据(F6)";
			// 
			// QuitButton
			// 
			this.QuitButton.ImageIndex = 4;
			this.QuitButton.Tag = "QuitButton";
			this.QuitButton.Text = "放弃";
			// 
			// toolBarButton1
			// 
			this.toolBarButton1.Pushed = true;
			this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// HeadRowButton
			// 
			this.HeadRowButton.ImageIndex = 8;
			this.HeadRowButton.Tag = "HeadRowButton";
			this.HeadRowButton.Text = "首张";
			this.HeadRowButton.ToolTipText = "定位首张单据(Ctrl+Home)";
			// 
			// TopRowButton
			// 
			this.TopRowButton.ImageIndex = 9;
			this.TopRowButton.Tag = "TopRowButton";
			this.TopRowButton.Text = "上张";
			this.TopRowButton.ToolTipText = "定位上张单据(Ctrl+PageUp)";
			// 
			// DownRowButton
			// 
			this.DownRowButton.ImageIndex = 10;
			this.DownRowButton.Tag = "DownRowButton";
			this.DownRowButton.Text = "下张";
			this.DownRowButton.ToolTipText = "定位下张单据(Ctrl+PageDown)";
			// 
			// EndRowButton
			// 
			this.EndRowButton.ImageIndex = 11;
			this.EndRowButton.Tag = "EndRowButton";
			this.EndRowButton.Text = "末张";
			this.EndRowButton.ToolTipText = "定位末张单据(Ctrl+End)";
			// 
			// toolBarButton2
			// 
			this.toolBarButton2.Pushed = true;
			this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// ExitButton
			// 
			this.ExitButton.ImageIndex = 13;
			this.ExitButton.Tag = "ExitButton";
			this.ExitButton.Text = "退出";
			// 
			// toolBarButton3
			// 
			this.toolBarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// AbandonCheckButton
			// 
			this.AbandonCheckButton.ImageIndex = 6;
			this.AbandonCheckButton.Tag = "AbandonCheckButton";
			this.AbandonCheckButton.Text = "弃审";
			// 
			// CheckButton
			// 
			this.CheckButton.ImageIndex = 5;
			this.CheckButton.Tag = "CheckButton";
			this.CheckButton.Text = "审核";
			// 
			// SysHelpButton
			// 
			this.SysHelpButton.ImageIndex = 12;
			this.SysHelpButton.Tag = "SysHelpButton";
			this.SysHelpButton.Text = "帮助";
			this.SysHelpButton.ToolTipText = "系统帮助信息(F1)";
			// 
			// toolBarButton5
			// 
			this.toolBarButton5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// ReferButton
			// 
			this.ReferButton.ImageIndex = 16;
			this.ReferButton.Tag = "ReferButton";
			this.ReferButton.Text = "引用";
			// 
			// Cg_QuoteBill
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BillCodeObjectCode = "QuoteCode";
			this.BillIdNumberCode = "1120";
			this.BillIDObjectCode = "QuoteMainID";
			this.CheckObjectCode = "Checker";
			this.ClientSize = new System.Drawing.Size(680, 403);
			this.GetKyYearPeriodDateObjectCode = "BillDate";
			this.InputTextStylesCode = "Cg_QuoteBill";
			this.Name = "Cg_QuoteBill";
			this.QueryConditionObjectCode = "QuoteMainID";
			this.ServerAbandonCheckOperationObjectCode = "Cg_QuoteBill_AbandonCheck";
			this.ServerCheckOperationObjectCode = "Cg_QuoteBill_Check";
			this.ServerDelOperationObjectCode = "Cg_QuoteBill_Delete";
			this.ServerInsertOperationObjectCode = "Cg_QuoteBill_Insert";
			this.ServerQueryOperationObjectCode = "Cg_QuoteBill_QueryOne";
			this.ServerUpdateOperationObjectCode = "Cg_QuoteBill_Update";
			this.Text = "FrmBill---新增";
			this.InputGridCellEditChange += new ZENLEREX.Win.UserControl.GridInput.RowChangeEventHandler(this.Cg_QuoteBill_InputGridCellEditChange);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Cg_QuoteBill_KeyDown);
			this.InputTextTextChangedLeave += new System.EventHandler(this.Cg_QuoteBill_InputTextTextChangedLeave);
			this.OperationStateChange += new System.EventHandler(this.Cg_QuoteBill_OperationStateChange);
			this.Load += new System.EventHandler(this.Cg_QuoteBill_Load);
			this.InputGridAfterRowColChange += new C1.Win.C1FlexGrid.RangeEventHandler(this.Cg_QuoteBill_InputGridAfterRowColChange);

		}
		#endregion

		#region 工具条状态
		/// <summary>
		/// States 0 and 1 give the same layout, where only Save, Quit and Refer are usable; state 2
		/// is the reverse. Any other OperationState value leaves every button as it was. In state 2
		/// both Check and AbandonCheck are switched on here, and ToolStateData is expected to
		/// narrow that down to one of them.
		/// </summary>
		private void ToolState()
		{
			switch(this.OperationState)
			{
					//新增
				case 0:
					AddButton.Enabled=false;
					UpdateButton.Enabled=false;
					DelButton.Enabled=false;
					SaveButton.Enabled=true;
					QuitButton.Enabled=true;
					HeadRowButton.Enabled=false;
					TopRowButton.Enabled=false;
					DownRowButton.Enabled=false;
					EndRowButton.Enabled=false;
					CheckButton.Enabled=false;
					AbandonCheckButton.Enabled=false;
					ReferButton.Enabled=true;
					break;
					//修改
				case 1:
					AddButton.Enabled=false;
					UpdateButton.Enabled=false;
					DelButton.Enabled=false;
					SaveButton.Enabled=true;
					QuitButton.Enabled=true;
					HeadRowButton.Enabled=false;
					TopRowButton.Enabled=false;
					DownRowButton.Enabled=false;
					EndRowButton.Enabled=false;
					CheckButton.Enabled=false;
					AbandonCheckButton.Enabled=false;
					ReferButton.Enabled=true;
					break;
					//返回
				case 2:
					AddButton.Enabled=true;
					UpdateButton.Enabled=true;
					DelButton.Enabled=true;
					SaveButton.Enabled=false;
					QuitButton.Enabled=false;
					HeadRowButton.Enabled=true;
					TopRowButton.Enabled=true;
					DownRowButton.Enabled=true;
					EndRowButton.Enabled=true;
					CheckButton.Enabled=true;
					AbandonCheckButton.Enabled=true;
					ReferButton.Enabled=false;
					break;
			}
		}
		#endregion

		#region 工具条数据状态
		//工具条数据状态
		private void ToolStateData()
		{
			// A bill counts as checked when the Checker control holds text other than empty or the
			// literal "null". A checked bill offers only AbandonCheck, an unchecked one only
			// Check.
			if(this.FindControl(CheckObjectCode).Text.Trim()!="" && this.FindControl(CheckObjectCode).Text.Trim()!="null")
			{
				CheckButton.Enabled=false;
				AbandonCheckButton.Enabled=true;
			}
			else
			{
				CheckButton.Enabled=true;
				AbandonCheckButton.Enabled=false;
			}
		}
		#endregion

		#region 查询操作
		/// <summary>
		/// Asks the server for the bill selected by the base form's query condition and shows it.
		/// ToolStateData is skipped while Copy is set, so a copied bill does not take its check
		/// buttons from the source bill. On failure, the first Exception row's message is shown.
		/// The exception dataset is disposed on both paths.
		/// </summary>
		private void BrowseOperation()
		{
			DataSet ExceptionDataSet=null;

			//查询服务器单据数据
			if(QueryOperation(ServerQueryOperationObjectCode,ref ExceptionDataSet))
			{
				//显示单据数据
				BillBrowseData(ExceptionDataSet,false);

				//工具条数据状态
				if(!this.Copy)
					ToolStateData();
			}
			else
			{
				// Only in browse state are the input controls reset after a failed query, so the
				// screen does not keep showing the previous bill.
				if(OperationState==2)
					BillInputControlResume();

				//报警
				if(ExceptionDataSet!=null)
					MessageWindow.Show(ExceptionDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
			if(ExceptionDataSet!=null)
				ExceptionDataSet.Dispose();

		}
		#endregion

		#region 保存操作
		private void SaveButtonOperation()
		{
			//数据有效性检查
			if(!BillDataValidity())
				return;
			ZENLEREX.Win.UserControl.GridInput _GridInput=(ZENLEREX.Win.UserControl.GridInput)this.FindControl(this.GridInputName);
			// The loop covers data rows only, for example with Rows.Fixed 1 and
			// AvailabilityDataRows 3 it checks rows 1 to 3. The first row that fails stops the
			// save.
			for(int iRow=_GridInput.Rows.Fixed;iRow<_GridInput.AvailabilityDataRows+_GridInput.Rows.Fixed;iRow++)
				if(!JudgeGridRowCol(_GridInput,iRow))
					return;

			#region 验证询价单的报价状态

			System.Windows.Forms.DialogResult dr;
			// Only a new bill is checked for an earlier quote on the same ask-price bill; edits
			// skip this step.
			if (this.OperationState == 0)
			{
				// A true result means the server found an existing quote for this SupplierCode and
				// AskPriceCode, and sQuoteMainID now holds its ID. Answering No, or a failed
				// close, cancels the whole save.
				if (this.ValidateQuoteBill())
				{
					dr=MessageWindow.Show("当前供应商已对此询价单做过报价,是否关闭相应的报价单？",StaticVariable.MessageBoxTitle,MessageBoxButtons.YesNo, MessageBoxIcon.Question);
					if (dr == DialogResult.Yes)
					{
						if (!this.CloseQuoteBillOperation())
							return;
					}
					else
					{
						return;
					}
				}
			}
			#endregion

			// SaveOperation fills this only when it fails; its first table's first row carries the
			// message shown below.
			DataSet ExceptionDataSet=null;

			//将单据数据转变成数据集
			DataSet DataSetTemp=this.GetBillData;

			//保存单据
			switch(this.OperationState)
			{
				// A successful insert or update returns the form to browse state (2). A failure
				// keeps the current state so the user can correct the data and save again.
				case 0:
					//增加服务器数据
					if(this.SaveOperation(this.ServerInsertOperationObjectCode,DataSetTemp,ref ExceptionDataSet))
						this.OperationState=2;
					else
						MessageWindow.Show(ExceptionDataSet.Tables[0].Rows[0]["Message"].ToString(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);

					break;
				case 1:
					//修改服务器数据
					if(this.SaveOperation(this.ServerUpdateOperationObjectCode,DataSetTemp,ref ExceptionDataSet))
						this.OperationState=2;
					else
						MessageWindow.Show(ExceptionDataSet.Tables[0].Rows[0]["Message"].ToString(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
					break;

			}
		}
		#endregion

		#region 删除操作
		/// <summary>
		/// Deletion needs a loaded bill (non-empty QueryConditionObjectCode control), an unchecked
		/// bill, a non-null QueryCondition and the user's confirmation, checked in that order.
		/// After a successful delete the inputs are reset and BrowseOperation runs again with
		/// whatever QueryCondition the base delete leaves behind.
		/// </summary>
		private void DelButtonOperation()
		{
			//服务器端返回错误信息的数据集
			DataSet ExceptionDataSet=null;

			if(this.FindControl(QueryConditionObjectCode).Text.Trim().Equals(""))
			{
				MessageWindow.Show("当前无可操作的单据！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}

			if(this.FindControl(CheckObjectCode).Text.Trim()!="" && this.FindControl(CheckObjectCode).Text.Trim()!="null")
			{
				MessageWindow.Show("当前单据已审核,不能删除！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}

			// A missing query condition ends the delete silently, with no message.
			if(QueryCondition==null)
				return;

			//提示是否删除？
			if(MessageWindow.Show("是否删除当前单据？",StaticVariable.MessageBoxTitle,MessageBoxButtons.YesNo,MessageBoxIcon.Question)==DialogResult.No)
				return;

			//删除单据
			if(this.DeleteOperation(ServerDelOperationObjectCode,ref ExceptionDataSet))
			{
				//恢复录入控件状态
				this.BillInputControlResume();

				//定位到下一张单据
				if(QueryCondition!=null)
					BrowseOperation();

			}
			else
				MessageWindow.Show(ExceptionDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);

		}

		#endregion

		#region 修改操作
		/// <summary>
		/// Uses the same loaded-bill and not-checked guards as delete before switching to edit
		/// state (1).
		/// </summary>
		private void UpdateButtonOperation()
		{
			//是否有当前单据
			if(this.FindControl(this.QueryConditionObjectCode).Text.Trim().Equals(""))
			{
				MessageWindow.Show("当前无可操作的单据！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}

			//单据是否审核？
			if(this.FindControl(this.CheckObjectCode).Text.Trim()!="" && this.FindControl(this.CheckObjectCode).Text.Trim()!="null")
			{
				MessageWindow.Show("当前单据已审核,不能修改！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}

			this.OperationState=1;
			// Run after the state change, because ControlAccRate treats state 2 as read-only; in
			// edit state AccRate opens unless StandardFlag is 1.
			this.ControlAccRate();
		}
		#endregion

		#region 放弃操作
		/// <summary>
		/// Drops unsaved input by returning to browse state, clearing the controls and reloading
		/// the current bill from the server when a query condition exists.
		/// </summary>
		private void QuitButtonOperation()
		{
			this.OperationState=2;

			//恢复录入控件状态
			this.BillInputControlResume();

			//重新查询当前单据
			if(QueryCondition!=null)
				BrowseOperation();
		}
		#endregion

		#region 单据审核
		/// <summary>
		/// Sends a copy of QueryCondition, extended with Checker and CheckDate Name/Value rows, so
		/// the base form's own condition table is not changed. On success the header fields are
		/// filled locally rather than by re-querying the bill.
		/// </summary>
		private void CheckButtonOperation()
		{
			//定位查询条件
			if(this.FindControl(QueryConditionObjectCode).Text.Trim().Equals(""))
			{
				MessageWindow.Show("当前无可操作的单据！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}

			//查询条件
			DataTable QueryConditionDataTable=this.QueryCondition.Copy();
			//服务器端返回错误信息的数据集
			DataSet ExceptionDataSet=null;
			//新增条件行
			DataRow NewRow;
			//添加审核人
			NewRow=QueryConditionDataTable.NewRow();
			// The row names must match what the server check operation reads: the checker is the
			// current user's code, and the date is taken from StaticVariable.NewDateTime.
			NewRow["Name"]="Checker";
			NewRow["Value"]=StaticVariable.OperationUserCode;
			QueryConditionDataTable.Rows.Add(NewRow);
			//添加审核日期
			NewRow=QueryConditionDataTable.NewRow();
			NewRow["Name"]="CheckDate";
			NewRow["Value"]=StaticVariable.NewDateTime.ToString();
			QueryConditionDataTable.Rows.Add(NewRow);

			//单据审核
			if(this.CheckOperation(this.ServerCheckOperationObjectCode,QueryConditionDataTable,ref ExceptionDataSet))
			{
				// Filling Checker makes the following ToolStateData see the bill as checked, which
				// turns Check off and AbandonCheck on.
				this.FindControl(this.CheckObjectCode).Text=StaticVariable.OperationUserCode;
				this.FindControl("CheckerName").Text=StaticVariable.OperationUserName;
				//审核日期
				this.FindControl("CheckDate").Text=StaticVariable.NewDateTime.ToString();
				//工具条状态
				this.ToolStateData();
			}
			else
				MessageWindow.Show(ExceptionDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
		}
		#endregion

		#region 弃审操作
		/// <summary>
		/// Sends the unchanged query condition to the abandon-check operation. On success it
		/// empties Checker, CheckerName and CheckDate, so ToolStateData switches back to offering
		/// Check.
		/// </summary>
		private void AbandonCheckButtonOperation()
		{
			//定位查询条件
			if(this.FindControl(this.QueryConditionObjectCode).Text.Trim().Equals(""))
			{
				MessageWindow.Show("当前无可操作的单据！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}

			//查询条件
			DataTable QueryConditionDataTable=this.QueryCondition.Copy();
			//服务器端返回错误信息的数据集
			DataSet ExceptionDataSet=null;
			if(this.CheckOperation(this.ServerAbandonCheckOperationObjectCode,QueryConditionDataTable,ref ExceptionDataSet))
			{
				//审核人
				this.FindControl(this.CheckObjectCode).Text="";
				//审核人名称
				this.FindControl("CheckerName").Text="";
				//审核日期
				this.FindControl("CheckDate").Text="";
				//工具条状态
				this.ToolStateData();
			}
			else
				MessageWindow.Show(ExceptionDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);

			if(ExceptionDataSet!=null)
				ExceptionDataSet.Dispose();
		}
		#endregion

		#region 针对报价明细进行修改验证

		/// <summary>
		/// Sends SupplierCode and AskPriceCode as a Name/Value condition table to
		/// Cg_QuoteBill_ValidateQuoteBill. On success the result comes back in the same dataset
		/// parameter as ReturnTable. Any row means a quote already exists and returns true, and no
		/// rows returns false. A server failure shows its message and also returns false, so the
		/// save goes on as if no earlier quote existed.
		/// </summary>
		private bool ValidateQuoteBill()
		{
			//供应商对照码
			string SupplierCode = this.FindControl("SupplierCode").Text.Trim();
			//询价单编码
			string AskPriceCode = this.FindControl("AskPriceCode").Text.Trim();

			DataTable QueryData = new DataTable("QueryCondition");
			QueryData.Columns.Add("Name");
			QueryData.Columns.Add("Value");

			DataRow NewRow = QueryData.NewRow();
			NewRow["Name"]="SupplierCode";
			NewRow["Value"] = SupplierCode;
			QueryData.Rows.Add(NewRow);

			NewRow = QueryData.NewRow();
			NewRow["Name"]="AskPriceCode";
			NewRow["Value"] = AskPriceCode;
			QueryData.Rows.Add(NewRow);

			//服务器端返回错误信息的数据集
			System.Data.DataSet ExceptionDataSet=null;

			if(this.PublicServerOperation("Cg_QuoteBill_ValidateQuoteBill",QueryData,ref ExceptionDataSet))
			{
				DataTable dt = ExceptionDataSet.Tables["ReturnTable"].Copy();

				if (dt == null)
				{
					return false;
				}
				else
				{
					if (dt.Rows.Count <= 0)
					{
						return false;
					}
					else
					{
						// Only the first matching row's QuoteMainID is kept, so only that quote is
						// passed on to be closed.
						sQuoteMainID = dt.Rows[0]["QuoteMainID"].ToString().Trim();
						return true;
					}
				}
			}
			else
			{
				MessageWindow.Show(ExceptionDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
				if(ExceptionDataSet!=null)
					ExceptionDataSet.Dispose();
				return false;
			}
		}

		#endregion

		#region 针对报价明细进行修改操作
		/// <summary>
		/// Sends sQuoteMainID to Cg_QuoteBill_CloseQuoteBill, so it depends on ValidateQuoteBill
		/// having just set that field. Returns true on success; on failure it shows the server
		/// message and returns false.
		/// </summary>
		private bool CloseQuoteBillOperation()
		{
			DataTable QueryData = new DataTable("QueryCondition");
			QueryData.Columns.Add("Name");
			QueryData.Columns.Add("Value");

			DataRow NewRow = QueryData.NewRow();
			NewRow["Name"]="QuoteMainID";
			NewRow["Value"] = sQuoteMainID;
			QueryData.Rows.Add(NewRow);

			//服务器端返回错误信息的数据集
			System.Data.DataSet ExceptionDataSet=null;

			if(this.PublicServerOperation("Cg_QuoteBill_CloseQuoteBill",QueryData,ref ExceptionDataSet))
			{
				//成功就不处理
			}
			else
			{
				MessageWindow.Show(ExceptionDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
				if(ExceptionDataSet!=null)
					ExceptionDataSet.Dispose();
				return false;
			}
			return true;
		}

		#endregion

		#region 首张操作
		private void HeadRowButtonOperation()
		{
			// HeadPage moves the base query condition to the first bill; the bill is reloaded only
			// when it reports a move.
			if(this.HeadPage())
				this.BrowseOperation();
		}
		#endregion

		#region 末张操作
		private void EndRowButtonOperation()
		{
			if(this.EndPage())
				this.BrowseOperation();
		}
		#endregion

		#region 上张操作
		private void TopRowButtonOperation()
		{
			// When TopPage returns false, HeadPage is tried instead, so pressing Previous on the
			// first bill reloads that first bill.
			if(this.TopPage())
				this.BrowseOperation();
			else
			 if(this.HeadPage())
				this.BrowseOperation();
		}
		#endregion

		#region 下张操作
		private void DownRowButtonOperation()
		{
			// Mirrors the Previous logic: when DownPage returns false, EndPage is used.
			if(this.DownPage())
				this.BrowseOperation();
			else
			 if(this.EndPage())
				this.BrowseOperation();
		}
		#endregion

		#region 设定单据主键号和单据编码
		/// <summary>
		/// Fetches a new bill ID and bill code from GetBillIdCode, using the selected company,
		/// BillIdNumberCode and the BillDate text, and writes them into the QuoteCode and
		/// QuoteMainID controls. Nothing is written when the call returns false.
		/// </summary>
		private void GetBillIdCodeOperation()
		{

			//公司控件
			InputComboBox InputComboBoxCompanyID=(ZENLEREX.Win.UserControl.InputComboBox)this.FindControl("CompanyID");

			// Without a selected company the new bill's ID and code stay blank.
			if(InputComboBoxCompanyID.SelectedValue==null)
				return;

			//单据主键编码和单据号
			string BillId=null;
			string BillCode=null;

			//取单据主键编码和单据号
			if(this.GetBillIdCode(InputComboBoxCompanyID.SelectedValue.ToString(),this.BillIdNumberCode,this.FindControl(this.GetKyYearPeriodDateObjectCode).Text,"",false,ref BillId,ref BillCode))
			{
				this.FindControl(this.BillCodeObjectCode).Text=BillCode;
				this.FindControl(this.BillIDObjectCode).Text=BillId;
			}
		}
		#endregion

		#region 操作状态变化事件
		/// <summary>
		/// ToolState always runs first. Entering state 0 then assigns a fresh ID and code and
		/// re-runs the ForeignCurrCode lookup to fill the fields that depend on it. Entering state
		/// 2 lets ToolStateData choose between Check and AbandonCheck.
		/// </summary>
		private void Cg_QuoteBill_OperationStateChange(object sender, System.EventArgs e)
		{
			this.ToolState();
			if(this.OperationState==0)
			{
				//设定单据主键编码和编号
				this.GetBillIdCodeOperation();

				//执行判断对象所设定的 SQl 的语句
				this.ExecuteJuageOjbectSql();
			}

			//返回后数据状态
			if(this.OperationState==2)
				this.ToolStateData();
		}
		#endregion

		#region 工具条按钮单击事件
		private void toolBarBase_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Separators carry no Tag and are ignored; every tagged button passes the permission
			// check before the switch runs.
			if(e.Button.Tag==null)return;

			//权限验证
			if(!SecurityOperation(sender,e.Button.Tag.ToString()))
				return;

			switch(e.Button.Tag.ToString())
			{
				//新增操作
				case "AddButton":
					// Add sets the state directly instead of through a helper, then re-evaluates
					// AccRate, which becomes editable unless StandardFlag is 1.
					this.OperationState=0;
					this.ControlAccRate();
									
					break;
				//修改操作
				case "UpdateButton":
					this.UpdateButtonOperation();
					break;
				//放弃操作
				case "QuitButton":
					// After the bill is reloaded, the ForeignCurrCode lookup runs again so that
					// the fields it fills match the reloaded bill.
					this.QuitButtonOperation();

					//执行判断对象所设定的 SQl 的语句
					this.ExecuteJuageOjbectSql();

					break;
				//保存操作
				case "SaveButton":
					this.SaveButtonOperation();
					break;
				//删除操作
				case "DelButton":
					this.DelButtonOperation();
					break;
				//单据审核
				case "CheckButton":
					this.CheckButtonOperation();
					break;
				//单据弃审
				case "AbandonCheckButton":
					this.AbandonCheckButtonOperation();
					break;
				//引用
				case "ReferButton":
					this.ReferCgAskPriceOperation();
					break;
				//首张操作
				case "HeadRowButton":
					this.HeadRowButtonOperation();
					break;
				//末张操作
				case "EndRowButton":
					this.EndRowButtonOperation();
					break;
				//上张操作
				case "TopRowButton":
					this.TopRowButtonOperation();
					break;
				//下张操作
				case "DownRowButton":
					this.DownRowButtonOperation();
					break;
				//系统默认的帮助
				case "SysHelpButton":
					// Help is reached by sending an F1 keystroke; the form's own KeyDown F1 case
					// does nothing.
					System.Windows.Forms.SendKeys.Send("{F1}");
					break;
				//退出事件
				case "ExitButton":
					//关闭当前窗体
					this.Close();
					break;
				default:
					break;
			}
		}

		#endregion

		#region 引用采购询价单据

		/// <summary>
		/// Opens the ask-price picker as a modal dialog. If it returns SelectData, the first table
		/// is loaded into the grid with ReferenceDataOperation switched on around the assignment.
		/// The table is then renamed to MainTableName before BillBrowseData takes the whole
		/// dataset, and SumOperation recomputes the totals. The dialog is disposed whether or not
		/// anything was picked.
		/// </summary>
		private void ReferCgAskPriceOperation()
		{
			Cg_QuoteReferAskPriceDsc Win = new Cg_QuoteReferAskPriceDsc();
			Win.GridName="Grid";
			Win.ShowDialog();

			if (Win.SelectData != null)
			{
				ZENLEREX.Win.UserControl.GridInput _GridInput = (ZENLEREX.Win.UserControl.GridInput)this.FindControl(this.GridInputName);
				_GridInput.ReferenceDataOperation = true;
				//设置表格数据源
				_GridInput.GridDataSource = Win.SelectData.Tables[0];
				Win.SelectData.Tables[0].TableName = this.MainTableName;
				//结束引用
				_GridInput.ReferenceDataOperation = false;

				this.BillBrowseData(Win.SelectData,true);

				//合计
				_GridInput.SumOperation();
			}
			Win.Dispose();
		}
		#endregion

		#region 单据窗体加载事件
		/// <summary>
		/// AccRate and button states are set first. A bill is then loaded only when the form opens
		/// in browse state or as a copy.
		/// </summary>
		private void Cg_QuoteBill_Load(object sender, System.EventArgs e)
		{
			this.ControlAccRate();
			//初始化工具条状态
			this.ToolState();

			if(this.OperationState==2 || this.Copy)
			{
				BrowseOperation();
				// Copy is cleared after the first load, so later browses also run ToolStateData.
				this.Copy=false;
			}
		}

		#endregion

		#region F5快捷键设置
		/// <summary>
		/// 快捷键
		/// </summary>
		/// <param name="sender">对象来源</param>
		/// <param name="e">键盘事件</param>
		private void Cg_QuoteBill_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Each shortcut acts only while its toolbar button is enabled, so ToolState controls
			// the keys as well. F5 and F3 go through SecurityOperation, while F6 and the
			// navigation keys do not. Navigation keys react only while Ctrl is held, which is read
			// from Control.ModifierKeys.
			switch(e.KeyCode)
			{
				case Keys.F5:
					if(AddButton.Enabled)
					{
						//权限验证
						if(!SecurityOperation(sender,AddButton.Tag.ToString()))
							return;

						this.OperationState=0;
						
						//汇率控件状态
						this.ControlAccRate();

					}
					break;
				case Keys.F3 :
					if(UpdateButton.Enabled)
					{
						//权限验证
						if(!SecurityOperation(sender,UpdateButton.Tag.ToString()))
							return;

						this.UpdateButtonOperation();
					}
					break;
				case Keys.F6:
					if(SaveButton.Enabled)
						this.SaveButtonOperation();
					break;
				case Keys.PageDown:
					//Ctrl+PageDown 下一张单据
					if( (Control.ModifierKeys & Keys.Control) == Keys.Control &&  DownRowButton.Enabled )
						this.DownRowButtonOperation();
					break;
				case Keys.PageUp:
					//Ctrl+PageUp 上一张单据
					if((Control.ModifierKeys & Keys.Control) == Keys.Control && TopRowButton.Enabled)
						this.TopRowButtonOperation();
					break;
				case Keys.Home:
					//Ctrl+Home 第一张单据
					if((Control.ModifierKeys & Keys.Control) == Keys.Control && HeadRowButton.Enabled)
						this.HeadRowButtonOperation();
					break;
				case Keys.End:
					//Ctrl+End 最后一张单据
					if((Control.ModifierKeys & Keys.Control) == Keys.Control && EndRowButton.Enabled)
						this.EndRowButtonOperation();
					break;
				case Keys.F1:
					break;
			}
		}

		#endregion

		#region InputGridAfterRowColChange
		/// <summary>
		/// 输入表格行列改变事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Cg_QuoteBill_InputGridAfterRowColChange(object sender, C1.Win.C1FlexGrid.RangeEventArgs e)
		{
			// AllowEditing applies to a whole column, so it is recomputed from the current row
			// each time the cursor moves. Row or column 0 is the fixed header and is skipped.
			ZENLEREX.Win.UserControl.GridInput _GridInput = (ZENLEREX.Win.UserControl.GridInput)sender;
			if (_GridInput.Row <= 0 || _GridInput.Col <= 0) return;
			string ColumnName = _GridInput.Cols[_GridInput.Col].Name.Trim();

			// AssiQuantity can be edited only on a row that has an AssiUnitname.
			if (ColumnName == "AssiQuantity")			//辅计量单位
			{
				if (_GridInput[_GridInput.Row, "AssiUnitname"] != null && _GridInput[_GridInput.Row, "AssiUnitname"].ToString().Trim() != "")
				{
					_GridInput.Cols[ColumnName].AllowEditing = true;
				}
				else
				{
					_GridInput.Cols[ColumnName].AllowEditing = false;
				}
			}
			//包装规格
			else if (ColumnName == "PackageCode" || ColumnName == "PackageName")			
			{
				// Package columns can be edited only when IsPackageManage parses as true;
				// bool.Parse throws on text other than True or False.
				if (_GridInput[_GridInput.Row, "IsPackageManage"] != null && _GridInput[_GridInput.Row, "IsPackageManage"].ToString().Trim() != "" )
				{
					if (bool.Parse(_GridInput[_GridInput.Row, "IsPackageManage"].ToString().Trim()))
					{
						_GridInput.Cols[ColumnName].AllowEditing = true;
					}
					else
					{
						_GridInput.Cols[ColumnName].AllowEditing = false;
					}
				}
				else
				{
					_GridInput.Cols[ColumnName].AllowEditing = false;
				}
			}
			//等级
			else if(ColumnName == "GradeCode" || ColumnName == "GradeName")	
			{
				// Grade columns follow the same rule, using IsGradeManage.
				if (_GridInput[_GridInput.Row, "IsGradeManage"] != null && _GridInput[_GridInput.Row, "IsGradeManage"].ToString().Trim() != "" )
				{
					if (bool.Parse(_GridInput[_GridInput.Row, "IsGradeManage"].ToString().Trim()))
					{
						_GridInput.Cols[ColumnName].AllowEditing = true;
					}
					else
					{
						_GridInput.Cols[ColumnName].AllowEditing = false;
					}
				}
				else
				{
					_GridInput.Cols[ColumnName].AllowEditing = false;
				}
			}
		}
		#endregion

		#region 汇率控件状态
		private void ControlAccRate()
		{
			// AccRate is read-only when StandardFlag is 1 or the form is browsing. StandardFlag
			// must hold integer text, otherwise int.Parse throws.
			if (int.Parse(this.FindControl("StandardFlag").Text) == 1 || this.OperationState == 2)
			{
				((MyInputText)this.FindControl("AccRate")).ReadOnly = true;
			}
			else
			{
				((MyInputText)this.FindControl("AccRate")).ReadOnly = false;
			}
		}
		#endregion

		#region 权限控制
		/// <summary>
		/// 权限控制
		/// </summary>
		/// <param name="KeyString">权限字串</param>
		/// <returns>是否允许操作</returns>
		private bool SecurityOperation(object sender,string KeyString)
		{
			//默认可以操作
			if(KeyString.Trim().Equals(""))
				return true;

			// Add, update and delete need the Cg_QuoteBill_Edit right, and check and abandon-check
			// need Cg_QuoteBill_Check. Every other tag, including save, quit, refer, navigation,
			// help and exit, is always allowed.
			string AddKeyString="Cg_QuoteBill_Edit";
			string CheckKeyString="Cg_QuoteBill_Check";

			switch (KeyString)
			{
					//新增权限
				case "AddButton":
					return CommonFunction.Security(AddKeyString);
					//修改权限
				case "UpdateButton":
					return CommonFunction.Security(AddKeyString);
					//删除权限
				case "DelButton":
					return CommonFunction.Security(AddKeyString);
					//审核权限
				case "CheckButton":
					return CommonFunction.Security(CheckKeyString);
					//弃审权限
				case "AbandonCheckButton":
					return CommonFunction.Security(CheckKeyString);
				default:
					return true;
			}
		}
		#endregion

		#region 判断表格的数据
		private bool JudgeGridRowCol(ZENLEREX.Win.UserControl.GridInput _GridInput,int iRow)
		{
			// The row label counts from 1 over data rows only: with Rows.Fixed 1, grid row 1
			// becomes "第(1)行,".
			string LineRow = "第(" + System.Convert.ToString(iRow - _GridInput.Rows.Fixed + 1).Trim() + ")行,";

			decimal TempDouble_BeginOrderQuan = new decimal(0);
			decimal TempDouble_EndOrderQuan = new decimal(0);

			// The order-quantity range is checked only while both the BeginOrderQuan and
			// EndOrderQuan columns are visible.
			if (_GridInput.Cols["BeginOrderQuan"].Visible && _GridInput.Cols["EndOrderQuan"].Visible )
			{
				// A row with both ends null or zero is rejected. A row with only one end set
				// passes.
				if ((_GridInput[iRow, "BeginOrderQuan"] == null || 
					decimal.Parse(_GridInput[iRow, "BeginOrderQuan"].ToString()) == 0) && 
					(_GridInput[iRow, "EndOrderQuan"] == null || 
					decimal.Parse(_GridInput[iRow, "EndOrderQuan"].ToString()) == 0)) 
				{
					MessageWindow.Show(LineRow + "\"订货量(起)\"和\"订货量(止)\"不能同时为空！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
					// On an error the grid gets focus, BeginOrderQuan of the failing row is
					// selected and a space keystroke is sent to the focused control.
					_GridInput.Focus();
					_GridInput.Select(iRow,_GridInput.Cols["BeginOrderQuan"].Index);
					System.Windows.Forms.SendKeys.Send(" ");
					return false;
				}
				else if (_GridInput[iRow, "BeginOrderQuan"] != null && 
					decimal.Parse(_GridInput[iRow, "BeginOrderQuan"].ToString()) != 0 &&
					_GridInput[iRow, "EndOrderQuan"] != null && 
					decimal.Parse(_GridInput[iRow, "EndOrderQuan"].ToString()) != 0) 
				{
					TempDouble_BeginOrderQuan = decimal.Parse(_GridInput[iRow, "BeginOrderQuan"].ToString());
					TempDouble_EndOrderQuan = decimal.Parse(_GridInput[iRow, "EndOrderQuan"].ToString());
					// When both ends are set, End must not be below Begin: Begin 100 with End 50
					// fails, and Begin 50 with End 100 passes.
					if (TempDouble_EndOrderQuan < TempDouble_BeginOrderQuan)
					{
						MessageWindow.Show(LineRow + "\"订货量(起)\"不能大于\"订货量(止)\"！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
						_GridInput.Focus();
						_GridInput.Select(iRow,_GridInput.Cols["BeginOrderQuan"].Index);
						System.Windows.Forms.SendKeys.Send(" ");
						return false;
					}
				}
			}
			return true;
		}
		#endregion

		#region 明细列数据改变
		/// <summary>
		/// Recomputes one detail row depending on which column was edited, keeping Quantity,
		/// AssiQuantity, ConverRate and the Yb amounts consistent, then passes the result to
		/// GridChangeFor. Rows without a MaterialCode are left untouched.
		/// </summary>
		private void Cg_QuoteBill_InputGridCellEditChange(object sender, ZENLEREX.Win.UserControl.GridInput.RowChangeEventArgs e)
		{
			//表格
			ZENLEREX.Win.UserControl.GridInput _GridInput = (ZENLEREX.Win.UserControl.GridInput)sender;
			//局部变量
			decimal TempDouble_TaxRate = new decimal(0);
			decimal TempDouble_ConverRate = new decimal(0);
			decimal TempDouble_Quantity = new decimal(0);
			decimal TempDouble_AssiQuantity = new decimal(0);
			decimal TempDouble_InTaxPriceYb = new decimal(0);
			decimal TempDouble_InTaxMoney = new decimal(0);
			decimal TempDouble_AccRate = new decimal(0);
			bool booIsFloat = false;

			// ConverRate is read before the MaterialCode check, because the Quantity branch uses
			// it to derive AssiQuantity.
			if (_GridInput[e.Row, "ConverRate"] != null)
				TempDouble_ConverRate = decimal.Parse(_GridInput[e.Row, "ConverRate"].ToString());

			if (this.FindControl("AccRate").Text.Trim() != "null" && this.FindControl("AccRate").Text.Trim() != "")
				TempDouble_AccRate = decimal.Parse(this.FindControl("AccRate").Text.Trim());

			if (_GridInput[e.Row, "MaterialCode"] == null)
				return;

			if (_GridInput[e.Row, "MaterialCode"].ToString().Trim() == "")
				return;
            
			//修改数量
			if (e.ColumnName == "Quantity")
			{
				// Quantity branch: AssiQuantity = Quantity / ConverRate, and it is cleared when
				// the row has no AssiUnitname or the result is zero. Then InTaxMoneyYb =
				// InTaxPriceYb × Quantity, MoneyYb = InTaxMoneyYb / (1 + TaxRate), PriceYb =
				// MoneyYb / Quantity and TaxMoneyYb = InTaxMoneyYb − MoneyYb. For example, price
				// 11.7, quantity 10 and TaxRate 0.17 give 117, 100, 10 and 17 before the rounding
				// helpers apply.
				if (_GridInput[e.Row, "TaxRate"] != null)
					TempDouble_TaxRate = decimal.Parse(_GridInput[e.Row, "TaxRate"].ToString());

				if (_GridInput[e.Row, "InTaxPriceYb"] != null)
					TempDouble_InTaxPriceYb = decimal.Parse(_GridInput[e.Row, "InTaxPriceYb"].ToString());

				if (_GridInput[e.Row, "Quantity"] != null)
				{
					TempDouble_Quantity = decimal.Parse(_GridInput[e.Row, "Quantity"].ToString());

					if (_GridInput[e.Row, "AssiUnitname"] == null || _GridInput[e.Row, "AssiUnitname"].ToString().Trim() == "")
						_GridInput[e.Row, "AssiQuantity"] = null;
					else if (TempDouble_ConverRate != 0)
						TempDouble_AssiQuantity = CommonFunction.NumberDeci(TempDouble_Quantity / TempDouble_ConverRate);
				}

				if (TempDouble_AssiQuantity != 0)
					_GridInput[e.Row, "AssiQuantity"] = TempDouble_AssiQuantity;
				else
					_GridInput[e.Row, "AssiQuantity"] = null;

				// A zero price or quantity clears all four Yb amounts instead of storing zeros.
				if (TempDouble_InTaxPriceYb == 0 || TempDouble_Quantity == 0)
				{
					_GridInput[e.Row, "InTaxMoneyYb"] = null;
					_GridInput[e.Row, "MoneyYb"] = null;
					_GridInput[e.Row, "PriceYb"] = null;
					_GridInput[e.Row, "TaxMoneyYb"] = null;
				}
				else
				{
					if (_GridInput[e.Row, "InTaxPriceYb"] != null && _GridInput[e.Row, "Quantity"] != null)
						_GridInput[e.Row, "InTaxMoneyYb"] = CommonFunction.MoneyDeci(TempDouble_InTaxPriceYb * TempDouble_Quantity);

					if (_GridInput[e.Row, "InTaxMoneyYb"] != null)
						_GridInput[e.Row, "MoneyYb"] = CommonFunction.MoneyDeci(decimal.Parse(_GridInput[e.Row, "InTaxMoneyYb"].ToString()) / (1 + TempDouble_TaxRate));

					if (_GridInput[e.Row, "MoneyYb"] != null && _GridInput[e.Row, "Quantity"] != null)
						_GridInput[e.Row, "PriceYb"] = CommonFunction.UnitPriceDeci(decimal.Parse(_GridInput[e.Row, "MoneyYb"].ToString()) / TempDouble_Quantity);

					if (_GridInput[e.Row, "MoneyYb"] != null && _GridInput[e.Row, "InTaxMoneyYb"] != null)
						_GridInput[e.Row, "TaxMoneyYb"] = CommonFunction.MoneyDeci(decimal.Parse(_GridInput[e.Row, "InTaxMoneyYb"].ToString()) - decimal.Parse(_GridInput[e.Row, "MoneyYb"].ToString()));
				}

				// GridChangePrice recomputes the Yb amounts from the current price and calls
				// GridChangeFor again, so the Bb values from its pass are the ones left in the
				// row.
				this.GridChangeFor(_GridInput, e.Row);

				//修改其他价格根据主币部分
				GridChangePrice(_GridInput,e.Row,TempDouble_Quantity);
			}

				//修改辅计量数量
			else if (e.ColumnName == "AssiQuantity")
			{
				if (_GridInput[e.Row, "TaxRate"] != null)
					TempDouble_TaxRate = decimal.Parse(_GridInput[e.Row, "TaxRate"].ToString());

				if (_GridInput[e.Row, "InTaxPriceYb"] != null)
					TempDouble_InTaxPriceYb = decimal.Parse(_GridInput[e.Row, "InTaxPriceYb"].ToString());

				if (_GridInput[e.Row, "Quantity"] != null)
					TempDouble_Quantity = decimal.Parse(_GridInput[e.Row, "Quantity"].ToString());

				if (_GridInput[e.Row, "IsFloat"] != null)
					booIsFloat = bool.Parse(_GridInput[e.Row, "IsFloat"].ToString());

				if (_GridInput[e.Row, "AssiQuantity"] != null)
					TempDouble_AssiQuantity = decimal.Parse(_GridInput[e.Row, "AssiQuantity"].ToString());

				// A zero conversion rate or secondary quantity clears the whole line, but only
				// when the unit is not floating or there is no quantity to keep. A floating unit
				// with a quantity goes on and keeps what it can.
				if (TempDouble_ConverRate == 0 || TempDouble_AssiQuantity == 0)
				{
					if (!booIsFloat || TempDouble_Quantity == 0)
					{
						_GridInput[e.Row, "Quantity"] = null;
						_GridInput[e.Row, "AssiQuantity"] = null;
						_GridInput[e.Row, "InTaxMoneyYb"] = null;
						_GridInput[e.Row, "MoneyYb"] = null;
						_GridInput[e.Row, "PriceYb"] = null;
						_GridInput[e.Row, "TaxMoneyYb"] = null;
						return;
					}
				}

				// With a floating unit the entered Quantity is kept. If Quantity is zero it is
				// derived from AssiQuantity × ConverRate; otherwise ConverRate is recomputed as
				// Quantity / AssiQuantity, for example 24 / 2 = 12.
				if (booIsFloat)
				{
					if (_GridInput[e.Row, "Quantity"] != null)
						TempDouble_Quantity = decimal.Parse(_GridInput[e.Row, "Quantity"].ToString());

					if (TempDouble_Quantity == 0)
					{
						TempDouble_Quantity = CommonFunction.NumberDeci(TempDouble_AssiQuantity * TempDouble_ConverRate);
						_GridInput[e.Row, "Quantity"] = TempDouble_Quantity;
					}
					else if (TempDouble_AssiQuantity != 0)
						_GridInput[e.Row, "ConverRate"] = CommonFunction.NumberDeci(TempDouble_Quantity / TempDouble_AssiQuantity);
				}
				else
				{
					// With a fixed unit, Quantity always follows the secondary quantity:
					// AssiQuantity 3 at ConverRate 12 gives 36.
					TempDouble_Quantity = CommonFunction.NumberDeci(TempDouble_AssiQuantity * TempDouble_ConverRate);
					_GridInput[e.Row, "Quantity"] = TempDouble_Quantity;
				}

				// The Yb amounts are then rebuilt from the new Quantity using the same chain of
				// steps as the Quantity branch.
				if (_GridInput[e.Row, "InTaxPriceYb"] != null && _GridInput[e.Row, "Quantity"] != null)
					_GridInput[e.Row, "InTaxMoneyYb"] = CommonFunction.MoneyDeci(TempDouble_InTaxPriceYb * TempDouble_Quantity);

				if (_GridInput[e.Row, "InTaxMoneyYb"] != null)
					_GridInput[e.Row, "MoneyYb"] = CommonFunction.MoneyDeci(decimal.Parse(_GridInput[e.Row, "InTaxMoneyYb"].ToString()) / (1 + TempDouble_TaxRate));

				if (_GridInput[e.Row, "MoneyYb"] != null && _GridInput[e.Row, "Quantity"] != null)
					_GridInput[e.Row, "PriceYb"] = CommonFunction.UnitPriceDeci(decimal.Parse(_GridInput[e.Row, "MoneyYb"].ToString()) / TempDouble_Quantity);

				if (_GridInput[e.Row, "MoneyYb"] != null && _GridInput[e.Row, "InTaxMoneyYb"] != null)
					_GridInput[e.Row, "TaxMoneyYb"] = CommonFunction.MoneyDeci(decimal.Parse(_GridInput[e.Row, "InTaxMoneyYb"].ToString()) - decimal.Parse(_GridInput[e.Row, "MoneyYb"].ToString()));

				this.GridChangeFor(_GridInput, e.Row);

				//修改其他价格根据主币部分
				GridChangePrice(_GridInput,e.Row,TempDouble_Quantity);
			}
			else if (e.ColumnName == "AssiUnitCode" || e.ColumnName == "AssiUnitName")
			{
				// The unit name check uses AssiUnitname. When that name is empty, AssiQuantity is
				// cleared and Quantity stays 0 for the division below.
				if (_GridInput[e.Row, "AssiUnitname"] == null || _GridInput[e.Row, "AssiUnitname"].ToString().Trim() == "")
					_GridInput[e.Row, "AssiQuantity"] = null;
				else if (_GridInput[e.Row, "Quantity"] != null)
					TempDouble_Quantity = decimal.Parse(_GridInput[e.Row, "Quantity"].ToString());
				// ConverRate is read again from the row here instead of using the value read at
				// the top of the handler.
				if (_GridInput[e.Row, "ConverRate"] != null)
					TempDouble_ConverRate = decimal.Parse(_GridInput[e.Row, "ConverRate"].ToString());

				if (TempDouble_ConverRate == 0)
					_GridInput[e.Row, "AssiQuantity"] = null;
				else
				{
					TempDouble_AssiQuantity = CommonFunction.NumberDeci(TempDouble_Quantity / TempDouble_ConverRate);

					if (TempDouble_AssiQuantity != 0)
						_GridInput[e.Row, "AssiQuantity"] = TempDouble_AssiQuantity;
					else
						_GridInput[e.Row, "AssiQuantity"] = null;
				}
				// Only the secondary quantity changes in this branch, so totals are recomputed but
				// the Bb columns are not touched.
				_GridInput.SumOperation();
			}
				//税率改变
			else if (e.ColumnName == "TaxRate")
			{
				// TaxRate branch: InTaxMoneyYb stays fixed and is split again into MoneyYb and
				// TaxMoneyYb. For example, 117 at TaxRate 0.13 gives MoneyYb of about 103.54 and
				// tax of about 13.46. PriceYb is recomputed only when Quantity is non-zero.
				if (_GridInput[e.Row, "TaxRate"] != null)
					TempDouble_TaxRate = decimal.Parse(_GridInput[e.Row, "TaxRate"].ToString());

				if (_GridInput[e.Row, "InTaxPriceYb"] != null)
					TempDouble_InTaxPriceYb = decimal.Parse(_GridInput[e.Row, "InTaxPriceYb"].ToString());

				if (_GridInput[e.Row, "Quantity"] != null)
					TempDouble_Quantity = decimal.Parse(_GridInput[e.Row, "Quantity"].ToString());

				if (_GridInput[e.Row, "InTaxMoneyYb"] != null)
				{
					if (_GridInput[e.Row, "InTaxMoneyYb"] != null)
						_GridInput[e.Row, "MoneyYb"] = CommonFunction.MoneyDeci(decimal.Parse(_GridInput[e.Row, "InTaxMoneyYb"].ToString()) / (1 + TempDouble_TaxRate));

					if (_GridInput[e.Row, "MoneyYb"] != null && TempDouble_Quantity != 0)
						_GridInput[e.Row, "PriceYb"] = CommonFunction.UnitPriceDeci(decimal.Parse(_GridInput[e.Row, "MoneyYb"].ToString()) / TempDouble_Quantity);

					if (_GridInput[e.Row, "InTaxMoneyYb"] != null && _GridInput[e.Row, "MoneyYb"] != null)
						_GridInput[e.Row, "TaxMoneyYb"] = CommonFunction.MoneyDeci(decimal.Parse(_GridInput[e.Row, "InTaxMoneyYb"].ToString()) - decimal.Parse(_GridInput[e.Row, "MoneyYb"].ToString()));
				}
				else
				{
					// Without an InTaxMoneyYb there is nothing to split, so the derived amounts
					// are cleared.
					_GridInput[e.Row, "MoneyYb"] = null;
					_GridInput[e.Row, "PriceYb"] = null;
					_GridInput[e.Row, "TaxMoneyYb"] = null;
				}

				this.GridChangeFor(_GridInput, e.Row);
			}
				//含税原币单价
			else if (e.ColumnName == "InTaxPriceYb")
			{
				// InTaxPriceYb branch: the same chain as the Quantity branch, but AssiQuantity is
				// left alone and only GridChangeFor follows, not GridChangePrice.
				if (_GridInput[e.Row, "TaxRate"] != null)
					TempDouble_TaxRate = decimal.Parse(_GridInput[e.Row, "TaxRate"].ToString());

				if (_GridInput[e.Row, "InTaxPriceYb"] != null)
					TempDouble_InTaxPriceYb = decimal.Parse(_GridInput[e.Row, "InTaxPriceYb"].ToString());

				if (_GridInput[e.Row, "Quantity"] != null)
					TempDouble_Quantity = decimal.Parse(_GridInput[e.Row, "Quantity"].ToString());

				if (TempDouble_InTaxPriceYb == 0 || TempDouble_Quantity == 0)
				{
					_GridInput[e.Row, "InTaxMoneyYb"] = null;
					_GridInput[e.Row, "MoneyYb"] = null;
					_GridInput[e.Row, "PriceYb"] = null;
					_GridInput[e.Row, "TaxMoneyYb"] = null;
				}
				else
				{
					if (_GridInput[e.Row, "InTaxPriceYb"] != null && _GridInput[e.Row, "Quantity"] != null)
						_GridInput[e.Row, "InTaxMoneyYb"] = CommonFunction.MoneyDeci(TempDouble_InTaxPriceYb * TempDouble_Quantity);

					if (_GridInput[e.Row, "InTaxMoneyYb"] != null)
						_GridInput[e.Row, "MoneyYb"] = CommonFunction.MoneyDeci(decimal.Parse(_GridInput[e.Row, "InTaxMoneyYb"].ToString()) / (1 + TempDouble_TaxRate));

					if (_GridInput[e.Row, "MoneyYb"] != null && _GridInput[e.Row, "Quantity"] != null)
						_GridInput[e.Row, "PriceYb"] = CommonFunction.UnitPriceDeci(decimal.Parse(_GridInput[e.Row, "MoneyYb"].ToString()) / TempDouble_Quantity);

					if (_GridInput[e.Row, "InTaxMoneyYb"] != null && _GridInput[e.Row, "MoneyYb"] != null)
						_GridInput[e.Row, "TaxMoneyYb"] = CommonFunction.MoneyDeci(decimal.Parse(_GridInput[e.Row, "InTaxMoneyYb"].ToString()) - decimal.Parse(_GridInput[e.Row, "MoneyYb"].ToString()));
				}

				this.GridChangeFor(_GridInput, e.Row);
			}

				//含税金额
			else if (e.ColumnName == "InTaxMoneyYb")
			{
				// InTaxMoneyYb branch works the other way round: the price is derived from the
				// amount, so InTaxPriceYb = InTaxMoneyYb / Quantity, for example 117 / 10 = 11.7.
				// MoneyYb and TaxMoneyYb are then split using TaxRate.
				if (_GridInput[e.Row, "TaxRate"] != null)
					TempDouble_TaxRate = decimal.Parse(_GridInput[e.Row, "TaxRate"].ToString());

				if (_GridInput[e.Row, "Quantity"] != null)
					TempDouble_Quantity = decimal.Parse(_GridInput[e.Row, "Quantity"].ToString());

				if (_GridInput[e.Row, "InTaxMoneyYb"] != null)
					TempDouble_InTaxMoney = decimal.Parse(_GridInput[e.Row, "InTaxMoneyYb"].ToString());

				// A zero amount or zero quantity clears the price and the other Yb amounts, but
				// leaves InTaxMoneyYb as entered.
				if (TempDouble_InTaxMoney == 0 || TempDouble_Quantity == 0)
				{
					_GridInput[e.Row, "InTaxPriceYb"] = null;
					_GridInput[e.Row, "PriceYb"] = null;
					_GridInput[e.Row, "MoneyYb"] = null;
					_GridInput[e.Row, "TaxMoneyYb"] = null;
				}
				else
				{
					if (_GridInput[e.Row, "InTaxMoneyYb"] != null && _GridInput[e.Row, "Quantity"] != null)
						_GridInput[e.Row, "InTaxPriceYb"] = CommonFunction.UnitPriceDeci(decimal.Parse(_GridInput[e.Row, "InTaxMoneyYb"].ToString()) / TempDouble_Quantity);

					if (_GridInput[e.Row, "InTaxMoneyYb"] != null)
						_GridInput[e.Row, "MoneyYb"] = CommonFunction.MoneyDeci(TempDouble_InTaxMoney / (1 + TempDouble_TaxRate));

					if (_GridInput[e.Row, "MoneyYb"] != null && _GridInput[e.Row, "Quantity"] != null)
						_GridInput[e.Row, "PriceYb"] = CommonFunction.UnitPriceDeci(decimal.Parse(_GridInput[e.Row, "MoneyYb"].ToString()) / TempDouble_Quantity);

					if (_GridInput[e.Row, "MoneyYb"] != null && _GridInput[e.Row, "InTaxMoneyYb"] != null)
						_GridInput[e.Row, "TaxMoneyYb"] = CommonFunction.MoneyDeci(TempDouble_InTaxMoney - decimal.Parse(_GridInput[e.Row, "MoneyYb"].ToString()));
				}

				this.GridChangeFor(_GridInput, e.Row);
			}
		}

		#endregion

		#region 根据外币改变表格的货币
		/// <summary>
		/// 根据外币改变表格其他货币
		/// </summary>
		/// <param name="_GridInput">表格</param>
		/// <param name="IntRow">行号</param>
		private void GridChangeFor(ZENLEREX.Win.UserControl.GridInput _GridInput, int IntRow)
		{
			// Converts the row's Yb amounts into Bb using the AccRate text. For example,
			// InTaxMoneyYb 117 at AccRate 6.5 gives InTaxMoneyBb 760.5. TaxMoneyBb is the
			// difference of the converted amounts, not a converted tax. If AccRate is empty or
			// "null", all five Bb columns are cleared.
			if (this.FindControl("AccRate").Text.Trim() != "null" && this.FindControl("AccRate").Text.Trim() != "")
			{
				if (_GridInput[IntRow, "InTaxMoneyYb"] != null)
				{
					_GridInput[IntRow, "InTaxMoneyBb"] = CommonFunction.MoneyDeci(decimal.Parse(_GridInput[IntRow, "InTaxMoneyYb"].ToString()) * decimal.Parse(this.FindControl("AccRate").Text.Trim()));
				}
				else
				{
					_GridInput[IntRow, "InTaxMoneyBb"] = null;
				}

				if (_GridInput[IntRow, "MoneyYb"] != null)
				{
					_GridInput[IntRow, "MoneyBb"] = CommonFunction.MoneyDeci(decimal.Parse(_GridInput[IntRow, "MoneyYb"].ToString()) * decimal.Parse(this.FindControl("AccRate").Text.Trim()));
				}
				else
				{
					_GridInput[IntRow, "MoneyBb"] = null;
				}

				if (_GridInput[IntRow, "InTaxMoneyBb"] != null && _GridInput[IntRow, "MoneyBb"] != null)
				{
					_GridInput[IntRow, "TaxMoneyBb"] = CommonFunction.MoneyDeci(decimal.Parse(_GridInput[IntRow, "InTaxMoneyBb"].ToString()) - decimal.Parse(_GridInput[IntRow, "MoneyBb"].ToString()));
				}
				else
				{
					_GridInput[IntRow, "TaxMoneyBb"] = null;
				}

				//本币单价
				if (_GridInput[IntRow, "MoneyBb"] != null && _GridInput[IntRow, "Quantity"] != null && decimal.Parse(_GridInput[IntRow, "Quantity"].ToString()) != 0)
				{
					// The Bb unit prices are divided by the row's Quantity and are written only
					// when Quantity is non-zero.
					_GridInput[IntRow, "PriceBb"] = CommonFunction.UnitPriceDeci(decimal.Parse(_GridInput[IntRow, "MoneyBb"].ToString()) / decimal.Parse(_GridInput[IntRow, "Quantity"].ToString()));
				}
				//含税本币单价
				if (_GridInput[IntRow, "InTaxMoneyBb"] != null && _GridInput[IntRow, "Quantity"] != null && decimal.Parse(_GridInput[IntRow, "Quantity"].ToString()) != 0)
				{
					_GridInput[IntRow, "InTaxPriceBb"] = CommonFunction.UnitPriceDeci(decimal.Parse(_GridInput[IntRow, "InTaxMoneyBb"].ToString()) / decimal.Parse(_GridInput[IntRow, "Quantity"].ToString()));
				}
			}
			else
			{
				_GridInput[IntRow, "InTaxMoneyBb"] = null;
				_GridInput[IntRow, "MoneyBb"] = null;
				_GridInput[IntRow, "TaxMoneyBb"] = null;
				_GridInput[IntRow, "PriceBb"] = null;
				_GridInput[IntRow, "InTaxPriceBb"] = null;
			}
		}
		#endregion

		#region 修改主币部分
		/// <summary>
		/// 修改主币部分
		/// </summary>
		/// <param name="_GridInput">表格</param>
		/// <param name="IntRow">行号</param>
		/// <param name="Quantity">数量</param>
		private void GridChangePrice(ZENLEREX.Win.UserControl.GridInput _GridInput,int IntRow,decimal Quantity)
		{
			// The Quantity argument decides only whether the Yb amounts are cleared; the
			// arithmetic itself uses the row's Quantity cell.
			decimal InTaxPriceTemp = new decimal(0);
			decimal TaxRateTemp = new decimal(0);
			decimal QuantityTemp = new decimal(0);

			if (_GridInput[IntRow, "TaxRate"] != null)
				TaxRateTemp = decimal.Parse(_GridInput[IntRow, "TaxRate"].ToString());

			if (_GridInput[IntRow, "Quantity"] != null)
				QuantityTemp = decimal.Parse(_GridInput[IntRow, "Quantity"].ToString());

			// A non-zero InTaxPriceYb is used as it stands. Otherwise the price is derived from
			// InTaxMoneyYb / Quantity and written back into the row, so the amounts below can be
			// rebuilt from it.
			if (_GridInput[IntRow, "InTaxPriceYb"] != null && decimal.Parse(_GridInput[IntRow, "InTaxPriceYb"].ToString()) != 0)
			{
				InTaxPriceTemp = decimal.Parse(_GridInput[IntRow, "InTaxPriceYb"].ToString());
			}
			else if (_GridInput[IntRow, "InTaxMoneyYb"] != null && QuantityTemp != 0)
			{
				InTaxPriceTemp = CommonFunction.UnitPriceDeci(decimal.Parse(_GridInput[IntRow, "InTaxMoneyYb"].ToString()) / QuantityTemp);
				_GridInput[IntRow, "InTaxPriceYb"] = InTaxPriceTemp;
			}

			if (Quantity == 0)
			{
				_GridInput[IntRow, "MoneyYb"] = null;
				_GridInput[IntRow, "InTaxMoneyYb"] = null;
				_GridInput[IntRow, "PriceYb"] = null;
				_GridInput[IntRow, "TaxMoneyYb"] = null;
			}
			else
			{
				if (_GridInput[IntRow, "Quantity"] != null)
				{
					if (_GridInput[IntRow, "InTaxPriceYb"] != null)
						_GridInput[IntRow, "InTaxMoneyYb"] = CommonFunction.MoneyDeci(InTaxPriceTemp * QuantityTemp);

					if (_GridInput[IntRow, "InTaxMoneyYb"] != null)
						_GridInput[IntRow, "MoneyYb"] = CommonFunction.MoneyDeci(decimal.Parse(_GridInput[IntRow, "InTaxMoneyYb"].ToString()) / (1 + TaxRateTemp));

					if (_GridInput[IntRow, "MoneyYb"] != null)
						_GridInput[IntRow, "PriceYb"] = CommonFunction.UnitPriceDeci(decimal.Parse(_GridInput[IntRow, "MoneyYb"].ToString()) / QuantityTemp);

					if (_GridInput[IntRow, "InTaxMoneyYb"] != null && _GridInput[IntRow, "MoneyYb"] != null)
						_GridInput[IntRow, "TaxMoneyYb"] = CommonFunction.MoneyDeci(decimal.Parse(_GridInput[IntRow, "InTaxMoneyYb"].ToString()) - decimal.Parse(_GridInput[IntRow, "MoneyYb"].ToString()));
				}
			}
			//改变本币部分
			this.GridChangeFor(_GridInput, IntRow);
		}
		#endregion

		#region 对象离开事件改变表格数据
		/// <summary>
		/// 对象离开事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Cg_QuoteBill_InputTextTextChangedLeave(object sender, System.EventArgs e)
		{
			// Runs when an input field is left after its text changed. A new ForeignCurrCode or
			// AccRate makes every data row's Bb columns be recomputed; a currency change also
			// re-evaluates whether AccRate can be edited. The grid is found by the name "Grid",
			// not by GridInputName.
			ZENLEREX.Win.UserControl.MyInputText _MyInputText = (ZENLEREX.Win.UserControl.MyInputText)sender;
			ZENLEREX.Win.UserControl.GridInput _GridInput=(ZENLEREX.Win.UserControl.GridInput)this.FindControl("Grid");
			//外币对照码
			if(_MyInputText.Name==this.FindControl("ForeignCurrCode").Name.Trim())
			{
				//汇率控件状态
				this.ControlAccRate();

				// Rows run from Rows.Fixed for AvailabilityDataRows rows, the same range the save
				// validation uses.
				for (int IntRow = _GridInput.Rows.Fixed; IntRow < _GridInput.AvailabilityDataRows + _GridInput.Rows.Fixed; IntRow++)
				{
					this.GridChangeFor(_GridInput, IntRow);
				}

			}
			//汇率改变
			if (_MyInputText.Name == this.FindControl("AccRate").Name.Trim())
			{
				for (int IntRow = _GridInput.Rows.Fixed; IntRow < _GridInput.AvailabilityDataRows + _GridInput.Rows.Fixed; IntRow++)
				{
					this.GridChangeFor(_GridInput, IntRow);
				}
			}
		}
		#endregion

		#region 执行判断对象所设定的 SQL 的语句
		private void ExecuteJuageOjbectSql()
		{
			// Builds a server request from the ForeignCurrCode control's validity settings and
			// copies the returned values into other controls. It does nothing when the control has
			// no ValidityCheckCode or no entered code.
			ZENLEREX.Win.UserControl.MyInputText _MyInputText=(ZENLEREX.Win.UserControl.MyInputText)this.FindControl("ForeignCurrCode");

			//代码对象有效性验证
			string JudgeCode=_MyInputText.ValidityCheckCode;
			//代码控件的值
			string JudgeCodeText=_MyInputText.TextBoxText.Trim();

			//参数判断
			if(JudgeCode.Trim()!="" && JudgeCodeText!="")
			{
				//表头
				DataTable InOperationDataTable=new DataTable("InOperation");
				InOperationDataTable.Columns.Add(new DataColumn("ObjectCode"));
				InOperationDataTable.Columns.Add(new DataColumn("JudgeCode"));

				DataRow NewRow=InOperationDataTable.NewRow();
				// The InOperation table names the server action, ValidityCheck, and passes the
				// control's check code.
				NewRow["ObjectCode"]="ValidityCheck";
				NewRow["JudgeCode"]=JudgeCode;
				InOperationDataTable.Rows.Add(NewRow); 

				// Starts from a copy of the control's own ValidityCheckParameter when it has one,
				// so adding the Code row and control rows does not change the control's table.
				DataTable QueryConditionDataTable=new ZENLEREX.Win.Common.ConsultQueryParameter();

				//将判断控件原有的查询参数拷入到，服务器端执行判断的参数中
				if(_MyInputText.ValidityCheckParameter!=null)
					QueryConditionDataTable=((DataTable)_MyInputText.ValidityCheckParameter).Copy();

				//本控件参数
				NewRow=QueryConditionDataTable.NewRow();
				NewRow["Name"]="Code";
				NewRow["Value"]=JudgeCodeText.Trim();
				QueryConditionDataTable.Rows.Add(NewRow); 

				//分解运算语句
				ZENLEREX.Win.Common.DecomposeObjectName DecomposeObjectNameObject=new ZENLEREX.Win.Common.DecomposeObjectName();

				//哈希表变量
				System.Collections.Hashtable DecomposeObjectHashtable=DecomposeObjectNameObject.Execute(_MyInputText.ValidityCheckSql);

				if(DecomposeObjectHashtable.Count>0)
				{
					for(int j=0;j<DecomposeObjectHashtable.Count;j++)
					{
						string ControlName = DecomposeObjectHashtable[j].ToString().Trim();

						//获取控件
						Control MyControl = ZENLEREX.Win.Common.CommonFunction.FindControl(this,ControlName);

						//对象数值字符变量
						string ControlText="";

						// Only controls whose exact type is MyInputText or InputComboBox
						// contribute a value; any other control is sent as an empty string.
						if(MyControl.GetType()==typeof(ZENLEREX.Win.UserControl.MyInputText))
							ControlText = MyControl.Text;

						if(MyControl.GetType()==typeof(ZENLEREX.Win.UserControl.InputComboBox))
							ControlText = ((ZENLEREX.Win.UserControl.InputComboBox)MyControl).Value;

						NewRow=QueryConditionDataTable.NewRow();
						NewRow["Name"]=ControlName;
						NewRow["Value"]=ControlText;
						QueryConditionDataTable.Rows.Add(NewRow);

					}
				}
				//查询数据集
				DataSet QueryDataSet=new DataSet();
				QueryDataSet.Tables.Add(InOperationDataTable);
				QueryDataSet.Tables.Add(QueryConditionDataTable);

				//服务器端执行判断
				DataSet returnDataSet=null;
				// The request goes through StaticVariable.sZENLEREXWebService.Execute. When that
				// call returns false, the controls are left as they are.
				if(StaticVariable.sZENLEREXWebService.Execute(QueryDataSet,ref returnDataSet))
				{
					//依次判断后的到的数据
					DataView JudgeDataDataView=returnDataSet.Tables["JudgeData"].DefaultView;
					//服务器端返回的需要赋值的控件
					DataView ReturnObjectDataView=returnDataSet.Tables["System_JudgeReturnObject"].DefaultView ;

					//循环赋值
					int j=0;
					// Each System_JudgeReturnObject row names a target control and a JudgeData
					// column. Only the first JudgeData row supplies values, and a DataField of
					// "null" empties the control.
					while(j<ReturnObjectDataView.Count)
					{
						//控件名称
						string MyControlName = ReturnObjectDataView[j]["ObjectName"].ToString().Trim();
						//字段名称
						string MyFieldName = ReturnObjectDataView[j]["DataField"].ToString().Trim();

						Control MyControl = ZENLEREX.Win.Common.CommonFunction.FindControl(this,MyControlName);

						// MyInputText is written through TextBoxText, and any other control
						// through Text.
						if(MyControl.GetType()==typeof(ZENLEREX.Win.UserControl.MyInputText))
						{
							ZENLEREX.Win.UserControl.MyInputText TempMyInputText = (ZENLEREX.Win.UserControl.MyInputText)MyControl;

							if(MyFieldName=="null")
								TempMyInputText.TextBoxText="";
							else
								TempMyInputText.TextBoxText = JudgeDataDataView[0][MyFieldName].ToString().Trim();
						}
						else
						{
							if(MyFieldName=="null")
								MyControl.Text="";
							else
								MyControl.Text = JudgeDataDataView[0][MyFieldName].ToString().Trim();
						}
				
						j++;
					}
				}
				// The request dataset, with both tables added to it, is disposed once the reply
				// has been applied.
				QueryDataSet.Dispose();
			}
		}
		#endregion

	}
	#endregion
}
