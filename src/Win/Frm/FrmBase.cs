/*
 * Builds a form's input area from InputStyles.xml. Assigning InputControlsStylesCode turns every
 * Control row with that Code into a caption-and-input pair in InputPanel, and every Column row
 * into a column of a GridInput named by the row's Grid value. Each input keeps its style row in
 * Tag, and Style reads it back for defaults, read-only flags, validation and captions. The style
 * file is read once and shared by all forms. Helpers then reset, lock and validate the inputs or
 * turn them into query conditions, ServerQuery runs the form's query object, and F1 lists the
 * toolbar buttons.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Win.Frm
{
	/// <summary>
	/// 窗体基类：按 InputStyles.xml 中的录入样式生成录入控件与表格，F1 显示工具条帮助。
	/// </summary>
	public class FrmBase : Form
	{
		/// <summary>
		/// Subclasses add the buttons. A button with a Tag appears in the F1 help, and the Tag
		/// "SysHelpButton" marks the help button itself.
		/// </summary>
		protected ToolBar toolBarBase = new ToolBar();
		protected ImageList imageListBase = new ImageList();
		protected FlowLayoutPanel InputPanel = new FlowLayoutPanel();
		private FlowLayoutPanel ButtonPanel;
		/// <summary>
		/// Static: the first form that sets a style code loads the file, and every later form
		/// reuses the same DataSet until the process ends.
		/// </summary>
		private static DataSet InputStyles;
		private string _InputControlsStylesCode = "";
		/// <summary>
		/// True only when the latest toolbar click was the help button; OnKeyDown clears it on
		/// every key.
		/// </summary>
		private bool HelpKeySent;

		/// <summary>
		/// ServerQuery runs this object code and returns the result table named by
		/// QueryReturnTableName.
		/// </summary>
		public string ServerQueryOperationObjectCode { get; set; }
		public string QueryReturnTableName { get; set; }
		public DataTable QueryCondition { get; set; }

		/// <summary>
		/// 标题是否说明操作状态
		/// </summary>
		public bool StateExplain { get; set; } = true;

		/// <summary>
		/// Raised when a changed text box is left, after any validity check has succeeded and
		/// filled its related controls; a failed check suppresses it.
		/// </summary>
		public event EventHandler InputTextTextChangedLeave;
		/// <summary>
		/// Both grid events are forwarded from every grid CreateInputControls creates, so a form
		/// subscribes once whichever grid raises them.
		/// </summary>
		public event GridInput.RowChangeEventHandler InputGridCellEditChange;
		public event RangeEventHandler InputGridAfterRowColChange;

		public FrmBase()
		{
			KeyPreview = true;
			toolBarBase.ImageList = imageListBase;
			toolBarBase.Dock = DockStyle.Top;
			// Equals on the literal string is false for a null Tag, so a click on any other button
			// resets the flag.
			toolBarBase.ButtonClick += delegate(object sender, ToolBarButtonClickEventArgs e) { HelpKeySent = "SysHelpButton".Equals(e.Button.Tag); };
			Controls.Add(toolBarBase);
			InputPanel.Dock = DockStyle.Top;
			InputPanel.AutoSize = true;
			Controls.Add(InputPanel);
			// WinForms docks in reverse z-order, so bringing InputPanel to the front docks it
			// after the toolbar, just below it.
			InputPanel.BringToFront();
		}

		protected override void OnLoad(EventArgs e)
		{
			// Evaluated at load, after subclass constructors have added their buttons; an empty
			// toolbar is hidden.
			toolBarBase.Visible = toolBarBase.Buttons.Count > 0;
			base.OnLoad(e);
		}

		/// <summary>
		/// 设定录入样式代码时生成录入控件
		/// </summary>
		public string InputControlsStylesCode
		{
			get { return _InputControlsStylesCode; }
			set
			{
				_InputControlsStylesCode = value;
				// Generation runs inside the setter, so the inputs and grids exist as soon as the
				// code is assigned.
				CreateInputControls();
			}
		}

		public string InputTextStylesCode
		{
			get { return InputControlsStylesCode; }
			set { InputControlsStylesCode = value; }
		}

		/// <summary>
		/// 样式行的一项，无则为空串
		/// </summary>
		protected static string Style(object StyleRow, string Column)
		{
			DataRow Row = StyleRow as DataRow;
			// Takes object so that Control.Tag can be passed directly. A non-DataRow, a missing
			// column (ReadXml only creates columns that appear in the file) or a null cell all
			// give "", so callers can compare with "1" or "0" without further checks.
			return Row == null || !Row.Table.Columns.Contains(Column) || Row.IsNull(Column) ? "" : Row[Column].ToString();
		}

		private void CreateInputControls()
		{
			if (InputStyles == null)
			{
				DataSet Styles = new DataSet();
				// ReadXml infers the Control and Column tables from element names; the file is
				// read from the executable's directory.
				Styles.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InputStyles.xml"));
				InputStyles = Styles;
			}
			foreach (DataRow Row in InputStyles.Tables["Control"].Rows)
			{
				if (Style(Row, "Code") != _InputControlsStylesCode)
					continue;
				Control Input;
				if (Style(Row, "Type") == "InputComboBox")
				{
					InputComboBox ComboBox = new InputComboBox();
					DataSet Items = null;
					// Items names the server object that supplies the list. The first ReturnTable
					// column becomes the value and the second the displayed text. If the call
					// fails, the combo stays unbound and empty.
					if (CommonFunction.ServerOperation(Style(Row, "Items"), null, null, ref Items))
					{
						DataTable ItemTable = Items.Tables["ReturnTable"];
						ComboBox.ValueMember = ItemTable.Columns[0].ColumnName;
						ComboBox.DisplayMember = ItemTable.Columns[1].ColumnName;
						ComboBox.DataSource = ItemTable;
					}
					Input = ComboBox;
				}
				else
				{
					MyInputText Text = new MyInputText();
					Text.ValidityCheckCode = Style(Row, "Check");
					Text.ValidityCheckSql = Style(Row, "CheckSql");
					Text.Leave += new EventHandler(MyInputText_Leave);
					Input = Text;
				}
				// The Name is the key used by FindControl, InputQueryCondition, GetBillData and
				// BillBrowseData. The Tag keeps the style row for later Style lookups.
				Input.Name = Style(Row, "Name");
				Input.Tag = Row;
				Input.Width = 130;
				Label Caption = new Label();
				Caption.Text = Style(Row, "Caption");
				Caption.AutoSize = true;
				Caption.Padding = new Padding(6, 6, 0, 0);
				// Caption and input flow as one item.
				FlowLayoutPanel Pair = new FlowLayoutPanel();
				Pair.AutoSize = true;
				// Visible "0" hides the whole pair; any other value, including none, shows it.
				Pair.Visible = Style(Row, "Visible") != "0";
				Pair.Controls.Add(Caption);
				// The input must be the pair's second child, because InputControls reads
				// Controls[1].
				Pair.Controls.Add(Input);
				InputPanel.Controls.Add(Pair);
			}
			foreach (DataRow Row in InputStyles.Tables["Column"].Rows)
			{
				if (Style(Row, "Code") != _InputControlsStylesCode)
					continue;
				// The first Column row that names a grid creates it; later rows with the same name
				// append columns to it.
				GridInput Grid = FindControl(Style(Row, "Grid")) as GridInput;
				if (Grid == null)
				{
					Grid = new GridInput();
					Grid.Name = Style(Row, "Grid");
					Grid.Dock = DockStyle.Fill;
					Controls.Add(Grid);
					// Brought to front so it docks last and DockStyle.Fill takes the space left
					// under the toolbar and input panel.
					Grid.BringToFront();
					Grid.CellEditChange += delegate(object sender, GridInput.RowChangeEventArgs e)
					{
						if (InputGridCellEditChange != null)
							InputGridCellEditChange(sender, e);
					};
					Grid.AfterRowColChange += delegate(object sender, RangeEventArgs e)
					{
						if (InputGridAfterRowColChange != null)
							InputGridAfterRowColChange(sender, e);
					};
				}
				Grid.Cols.Count++;
				Column NewColumn = Grid.Cols[Grid.Cols.Count - 1];
				NewColumn.Name = Style(Row, "Name");
				NewColumn.Caption = Style(Row, "Caption");
				// DataType names a System type without its namespace: "Decimal" becomes
				// System.Decimal, and an empty value gives System.String.
				NewColumn.DataType = Type.GetType("System." + (Style(Row, "DataType") == "" ? "String" : Style(Row, "DataType")));
				NewColumn.Visible = Style(Row, "Visible") != "0";
				// Editing is off unless Edit is exactly "1".
				NewColumn.AllowEditing = Style(Row, "Edit") == "1";
				if (Style(Row, "Sum") == "1")
				{
					// The grid's label is added to the form only once, with the first sum column,
					// and docks at the bottom.
					if (Grid.SumColumns.Count == 0)
						Controls.Add(Grid.SumLabel);
					Grid.SumColumns.Add(NewColumn.Name);
				}
			}
			InputControlResume();
		}

		/// <summary>
		/// 录入控件（有录入样式的）
		/// </summary>
		protected ArrayList InputControls
		{
			get
			{
				// Follows InputPanel order, which is style-row order, so the list matches the
				// order of the file.
				ArrayList List = new ArrayList();
				foreach (Control Pair in InputPanel.Controls)
					List.Add(Pair.Controls[1]);
				return List;
			}
		}

		/// <summary>
		/// 录入表格
		/// </summary>
		protected ArrayList InputGrids
		{
			get
			{
				ArrayList List = new ArrayList();
				// Only the form's direct children are checked, which is where CreateInputControls
				// adds grids.
				foreach (Control Grid in Controls)
					if (Grid is GridInput)
						List.Add(Grid);
				return List;
			}
		}

		protected static string InputValue(Control Input)
		{
			// Combo boxes give their Value and other inputs their trimmed text, so surrounding
			// spaces never reach conditions, validation or bill data.
			return Input is InputComboBox ? ((InputComboBox)Input).Value : Input.Text.Trim();
		}

		public Control FindControl(string ControlName)
		{
			return CommonFunction.FindControl(this, ControlName);
		}

		/// <summary>
		/// 录入控件恢复默认值，表格清空
		/// </summary>
		public void InputControlResume()
		{
			foreach (Control Input in InputControls)
			{
				// Default "Today" becomes the current date as yyyy-MM-dd; any other Default is
				// used as written, and a missing one gives empty text. Combo boxes ignore Default
				// and select their first item, or none when they are empty.
				string Default = Style(Input.Tag, "Default");
				if (Input is InputComboBox)
					((InputComboBox)Input).SelectedIndex = ((InputComboBox)Input).Items.Count > 0 ? 0 : -1;
				else
					Input.Text = Default == "Today" ? DateTime.Today.ToString("yyyy-MM-dd") : Default;
			}
			foreach (GridInput Grid in InputGrids)
			{
				// Dropping to the fixed rows clears all data. KeepEmptyRow then adds the blank row
				// if KeepNewRow is set, and the totals are recomputed.
				Grid.Rows.Count = Grid.Rows.Fixed;
				Grid.KeepEmptyRow();
				Grid.SumOperation();
			}
		}

		/// <summary>
		/// 录入控件只读（浏览）或可编辑；样式中只读的始终只读
		/// </summary>
		protected void SetInputReadOnly(bool ReadOnly)
		{
			foreach (Control Input in InputControls)
			{
				// Style ReadOnly "1" wins: with ReadOnly false, such an input still stays locked.
				// Text boxes use ReadOnly; other inputs are disabled instead.
				bool InputReadOnly = ReadOnly || Style(Input.Tag, "ReadOnly") == "1";
				if (Input is MyInputText)
					((MyInputText)Input).ReadOnly = InputReadOnly;
				else
					Input.Enabled = !InputReadOnly;
			}
			foreach (GridInput Grid in InputGrids)
			{
				// Grids are editable and keep a trailing blank row only when not read-only;
				// KeepEmptyRow then adds or removes that row.
				Grid.AllowEditing = Grid.KeepNewRow = !ReadOnly;
				Grid.KeepEmptyRow();
			}
		}

		/// <summary>
		/// 录入控件的有效性：必录项、日期、数字
		/// </summary>
		protected bool InputDataValidity()
		{
			foreach (Control Input in InputControls)
			{
				string Value = InputValue(Input), Message = null, DataType = Style(Input.Tag, "DataType");
				DateTime DateValue;
				decimal DecimalValue;
				// The checks stop at the first failing input, which gets focus. An empty value
				// skips the type checks, so an optional empty date passes. TryParse uses the
				// current culture.
				if (Value == "" && Style(Input.Tag, "Required") == "1")
					Message = "不能为空！";
				else if (Value != "" && DataType == "Date" && !DateTime.TryParse(Value, out DateValue))
					Message = "不是有效的日期！";
				else if (Value != "" && DataType == "Decimal" && !decimal.TryParse(Value, out DecimalValue))
					Message = "不是有效的数字！";
				if (Message != null)
				{
					MessageWindow.Show("\"" + Style(Input.Tag, "Caption") + "\"" + Message, StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
					Input.Focus();
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// 由有值的录入控件生成查询条件及其说明
		/// </summary>
		protected DataTable InputQueryCondition(ref string Title)
		{
			ConsultQueryParameter Condition = new ConsultQueryParameter();
			Title = "";
			foreach (Control Input in InputControls)
			{
				if (InputValue(Input) == "")
					continue;
				// Empty inputs are left out. For example, BillCode = "Q001" and BillDate = "" give
				// one row (BillCode, Q001), and Title becomes the BillCode caption followed by ":
				// Q001".
				Condition.Rows.Add(Input.Name, InputValue(Input));
				Title += Style(Input.Tag, "Caption") + ": " + InputValue(Input) + "  ";
			}
			Title = Title.Trim();
			return Condition;
		}

		/// <summary>
		/// 离开已修改的录入框：先执行其有效性检查并填写返回的控件，再发出 InputTextTextChangedLeave
		/// </summary>
		private void MyInputText_Leave(object sender, EventArgs e)
		{
			MyInputText Text = (MyInputText)sender;
			// Only text changed since the last leave is processed. Clearing the flag first means a
			// second leave without edits does nothing.
			if (!Text.Modified)
				return;
			Text.Modified = false;
			if (Text.ValidityCheckCode != "" && Text.Text.Trim() != "")
			{
				DataSet ReturnDataSet = null;
				// Runs object ValidityCheck with the check code as JudgeCode and the trimmed text
				// as condition Code. On failure the server's message is shown and the event is not
				// raised.
				if (!CommonFunction.ServerOperation("ValidityCheck", new ConsultQueryParameter("Code", Text.Text.Trim()), null, ref ReturnDataSet, Text.ValidityCheckCode))
				{
					ShowException(ReturnDataSet);
					return;
				}
				// Each System_JudgeReturnObject row names a control and a JudgeData column. The
				// control gets that column from the first JudgeData row, or empty text when
				// DataField is the literal "null".
				foreach (DataRow ReturnObject in ReturnDataSet.Tables["System_JudgeReturnObject"].Rows)
				{
					string Field = ReturnObject["DataField"].ToString();
					FindControl(ReturnObject["ObjectName"].ToString()).Text = Field == "null" ? "" : ReturnDataSet.Tables["JudgeData"].Rows[0][Field].ToString();
				}
			}
			if (InputTextTextChangedLeave != null)
				InputTextTextChangedLeave(sender, e);
		}

		/// <summary>
		/// 显示服务器返回的错误信息
		/// </summary>
		protected static void ShowException(DataSet ReturnDataSet)
		{
			// Reads the Message column of the first row of the returned Exception table.
			MessageWindow.Show(ReturnDataSet.Tables["Exception"].Rows[0]["Message"].ToString(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// 按条件执行 ServerQueryOperationObjectCode，返回 QueryReturnTableName 表；失败时提示并返回 null
		/// </summary>
		protected DataTable ServerQuery(DataTable Condition)
		{
			DataSet ReturnDataSet = null;
			// On failure the message is shown and null is returned, so callers test for null.
			if (CommonFunction.ServerOperation(ServerQueryOperationObjectCode, Condition, null, ref ReturnDataSet))
				return ReturnDataSet.Tables[QueryReturnTableName];
			ShowException(ReturnDataSet);
			return null;
		}

		/// <summary>
		/// 窗体下方的按钮
		/// </summary>
		protected Button CreateButton(string Text)
		{
			// The bottom panel is made on first use, and buttons flow in creation order.
			if (ButtonPanel == null)
			{
				ButtonPanel = new FlowLayoutPanel();
				ButtonPanel.Dock = DockStyle.Bottom;
				ButtonPanel.Height = 34;
				Controls.Add(ButtonPanel);
			}
			Button NewButton = new Button();
			NewButton.Text = Text;
			ButtonPanel.Controls.Add(NewButton);
			return NewButton;
		}

		/// <summary>
		/// F1：列出工具条按钮及其说明
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			// The Help button sends F1 with SendKeys, which Mono delivers under another key code: the key
			// that follows a click on Help counts as F1.
			bool HelpKey = e.KeyCode == Keys.F1 || HelpKeySent;
			HelpKeySent = false;
			// HelpKeySent is cleared before this test, so it only affects the key right after a
			// help click. Forms without toolbar buttons show no help.
			if (!HelpKey || toolBarBase.Buttons.Count == 0)
				return;
			e.SuppressKeyPress = true;
			string Help = "";
			foreach (ToolBarButton Button in toolBarBase.Buttons)
				if (Button.Tag != null)
					Help += Button.Text + "  " + Button.ToolTipText + "\n";
			MessageWindow.Show(Help, Text + " 帮助", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
	}
}
