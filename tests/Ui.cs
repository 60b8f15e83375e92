using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using Xunit;
using ZENLEREX.Client.Cg;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the real forms under Xvfb with a window manager: steps run one a tick from a WinForms timer on
/// the form then on top (inside whatever modal loop is running); message boxes are answered from Answers.
/// </summary>
static class Ui
{
	public static List<string> Messages = new List<string>();
	public static Queue<DialogResult> Answers = new Queue<DialogResult>();

	/// <summary>A new server and the operator signed in, as Program.Main does.</summary>
	public static void Start(string User = "admin")
	{
		StaticVariable.sZENLEREXWebService = new ZENLEREX.WebService.ZENLEREXWebService();
		Assert.True(Program.SignIn(User));
		Messages.Clear();
		Answers.Clear();
	}

	/// <summary>Shows the quote list and runs the steps on it and on the dialogs it opens.</summary>
	public static void Run(params Action<Form>[] Steps)
	{
		Form Main = new Cg_QuoteList();
		Queue<Action<Form>> Queue = new Queue<Action<Form>>(Steps);
		Exception Failure = null;
		// Mono does not tick a timer again while its own Tick runs, so each tick starts the next timer
		// before it acts (an action may open a modal dialog that the next steps work in).
		Action Next = null;
		Next = delegate
		{
			Timer Timer = new Timer();
			Timer.Interval = 120;
			Timer.Tick += delegate
			{
				Timer.Dispose();
				if (Application.OpenForms.Count == 0)
					return;
				Form Top = Application.OpenForms[Application.OpenForms.Count - 1];
				if (Top != Main || (Queue.Count > 0 && Failure == null))
					Next();
				KeyState[0x11] = 0;
				if (Top.GetType().Name == "MessageBoxForm")
				{
					Messages.Add((string)Top.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Top));
					Top.DialogResult = Answers.Count > 0 ? Answers.Dequeue() : DialogResult.OK;
				}
				else if (Queue.Count == 0 || Failure != null)
					Top.Close();
				else
					try { Queue.Dequeue()(Top); }
					catch (Exception e) { Failure = Failure ?? e; }
			};
			Timer.Start();
		};
		Next();
		Main.ShowDialog();
		// Keys that the forms sent themselves (SendKeys) and that are still on their way are let go here.
		for (int i = 0; i < 10; i++)
		{
			System.Threading.Thread.Sleep(20);
			Application.DoEvents();
		}
		if (Failure != null)
			throw new Exception("step failed", Failure);
		Assert.Empty(Answers);
	}

	public static T Get<T>(Form Form, string Name)
	{
		FieldInfo Field = null;
		for (Type Type = Form.GetType(); Field == null && Type != null; Type = Type.BaseType)
			Field = Type.GetField(Name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
		return Field != null ? (T)Field.GetValue(Form) : (T)(object)CommonFunction.FindControl(Form, Name);
	}

	public static void Call(object Target, string Method, params object[] Arguments)
	{
		for (Type Type = Target.GetType(); Type != null; Type = Type.BaseType)
		{
			MethodInfo Info = Type.GetMethod(Method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if (Info != null) { Info.Invoke(Target, Arguments); return; }
		}
		throw new MissingMethodException(Method);
	}

	/// <summary>The list showing every quote: an empty condition, then Refresh.</summary>
	public static void ListAll(Form List)
	{
		((ZENLEREX.Win.Frm.FrmList)List).QueryCondition = new ConsultQueryParameter();
		Click(List, "RefreshButton");
	}

	/// <summary>Opens quote Row of the full list in the bill (Browse); the next steps run in the bill.</summary>
	public static void Open(Form List, int Row)
	{
		ListAll(List);
		Get<GridInput>(List, "gridQuery1").Select(Row, 2);
		Click(List, "BrowseButton");
	}

	/// <summary>The server's answer (null on failure), e.g. Server("Cg_QuoteBill_QueryOne", "QuoteMainID", "1").</summary>
	public static System.Data.DataSet Server(string Operation, params string[] Condition)
	{
		System.Data.DataSet Result = null;
		return CommonFunction.ServerOperation(Operation, new ConsultQueryParameter(Condition), null, ref Result) ? Result : null;
	}

	/// <summary>A click on the toolbar button with this Tag.</summary>
	public static void Click(Form Form, string Tag)
	{
		ToolBar Bar = Get<ToolBar>(Form, "toolBarBase");
		foreach (ToolBarButton Button in Bar.Buttons)
			if (Tag.Equals(Button.Tag) && Button.Enabled)
				Call(Bar, "OnButtonClick", new ToolBarButtonClickEventArgs(Button));
	}

	public static void Press(Button Button)
	{
		Button.PerformClick();
	}

	/// <summary>A key pressed on the form (KeyPreview: the form sees it first), Ctrl held as Mono tracks it.</summary>
	public static void Press(Form Form, Keys Key)
	{
		object Driver = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUI").GetField("driver", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		object Keyboard = Driver.GetType().GetField("Keyboard", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(Driver);
		KeyState = (byte[])Keyboard.GetType().GetField("key_state_table", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Keyboard);
		KeyState[0x11] = (byte)((Key & System.Windows.Forms.Keys.Control) != 0 ? 0x80 : 0);
		Call(Form, "OnKeyDown", new KeyEventArgs(Key));
	}

	/// <summary>Mono's key state: Ctrl is let go before the next step.</summary>
	static byte[] KeyState = new byte[256];

	public static string Text(Form Form, string Name)
	{
		return CommonFunction.FindControl(Form, Name).Text;
	}

	/// <summary>A user typing Value into input Name and leaving it.</summary>
	public static void Type(Form Form, string Name, string Value)
	{
		MyInputText Input = (MyInputText)CommonFunction.FindControl(Form, Name);
		Input.Focus();
		Input.Text = Value;
		Input.Modified = true;
		Form.SelectNextControl(Input, true, true, true, true);
	}

	/// <summary>A mouse click on a grid cell (the button goes down on the cell, then Click).</summary>
	public static void ClickCell(C1FlexGrid Grid, int Row, string Column)
	{
		BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
		int X = ((System.Drawing.Rectangle)typeof(C1FlexGrid).GetMethod("ColRect", Private).Invoke(Grid, new object[] { Grid.Cols[Column].Index })).X + 5;
		int Y = (int)typeof(C1FlexGrid).GetMethod("RowY", Private).Invoke(Grid, new object[] { Row }) + 5;
		Call(Grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, X, Y, 0));
		Call(Grid, "OnClick", EventArgs.Empty);
	}

	/// <summary>A user typing Value into a grid cell.</summary>
	public static void Cell(C1FlexGrid Grid, int Row, string Column, string Value)
	{
		Grid.Focus();
		Grid.Select(Row, Grid.Cols[Column].Index);
		Call(Grid, "OnKeyDown", new KeyEventArgs(System.Windows.Forms.Keys.F2));
		Grid.Controls[Grid.Controls.Count - 1].Text = Value;
		Assert.True(Grid.FinishEditing());
	}
}
