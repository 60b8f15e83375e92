/*
 * Drives the quote list form against seed data of three quotes. It covers searching through the
 * query dialog, refreshing, browsing, adding and copying bills, the help text, exit, and the
 * rights check.
 */
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Client.Cg;
using ZENLEREX.Win.Common;
using ZENLEREX.Win.UserControl;

public class ListTests
{
	static GridInput List(Form Form)
	{
		return Ui.Get<GridInput>(Form, "gridQuery1");
	}

	[Fact]
	public void QuerySearchesByDateAndSupplierAndShowsTheCondition()
	{
		Ui.Start();
		Form ListForm = null;
		// Ui.Run hands each step the form that is on top at its turn. ListForm is kept from the
		// first step so the search can be shown to return to the same list.
		Ui.Run(
			f => { ListForm = f; Ui.Click(f, "QueryButton"); },
			f =>
			{
				Assert.IsType<Cg_QuoteQc>(f);
				Ui.Get<Control>(f, "StartDate").Text = "2026-11-21";
				Ui.Get<Control>(f, "EndDate").Text = "2026-11-30";
				Ui.Press(Ui.Get<Button>(f, "OkButton"));
			},
			f =>
			{
				// The seed quotes are dated 2026-11-20, 2026-11-25 and 2026-12-01.
				Assert.Same(ListForm, f);
				// Only the 25th lies between the 21st and the 30th, which leaves quote 2 alone.
				Assert.Equal(1, List(f).AvailabilityDataRows);
				Assert.Equal("2", List(f)[1, "QuoteMainID"]);
				Assert.Contains("2026-11-30", Ui.Text(f, "QueryCondition"));
				// Ctrl+F reopens the query dialog. The next step closes it without OK, and the
				// list keeps its last result and condition text.
				Ui.Press(f, Keys.Control | Keys.F);
			},
			f => { Assert.IsType<Cg_QuoteQc>(f); f.Close(); },
			f =>
			{
				Assert.Equal(1, List(f).AvailabilityDataRows);
				Assert.Contains("2026-11-21", Ui.Text(f, "QueryCondition"));
				Ui.Press(f, Keys.Control | Keys.F);
			},
			f =>
			{
				Ui.Get<Control>(f, "SupplierCode").Text = "S001";
				Ui.Press(Ui.Get<Button>(f, "OkButton"));
			},
			f =>
			{
				Assert.Equal(1, List(f).AvailabilityDataRows);
				Assert.Equal("1", List(f)[1, "QuoteMainID"]);
				Assert.Contains("S001", Ui.Text(f, "QueryCondition"));
			});
	}

	[Fact]
	public void SearchDialogKeepsABadDateOpenAndDefaultRestoresTheInputs()
	{
		Ui.Start();
		Ui.Run(
			f => Ui.Click(f, "QueryButton"),
			f =>
			{
				// Month 13 is no date, so OK shows one message naming the start date and the
				// dialog stays on top.
				Ui.Get<Control>(f, "StartDate").Text = "2026-13-45";
				Ui.Get<Control>(f, "SupplierCode").Text = "S001";
				Ui.Press(Ui.Get<Button>(f, "OkButton"));
			},
			f =>
			{
				Assert.IsType<Cg_QuoteQc>(f);
				Assert.Contains("开始日期", Assert.Single(Ui.Messages));
				Ui.Press(Ui.Get<Button>(f, "DefaultButton"));
				Assert.Equal("", Ui.Text(f, "StartDate"));
				Assert.Equal("", Ui.Text(f, "SupplierCode"));
				Assert.Equal(System.DateTime.Today.ToString("yyyy-MM-dd"), Ui.Text(f, "EndDate"));
				// Closing the dialog without OK leaves the list unsearched and empty.
				f.Close();
			},
			f => Assert.Equal(0, List(f).AvailabilityDataRows));
	}

	[Fact]
	public void RefreshRerunsTheLastSearchAndDoesNothingBeforeOne()
	{
		Ui.Start();
		Ui.Run(
			f =>
			{
				// With no earlier search, Refresh leaves the list empty.
				Ui.Click(f, "RefreshButton");
				Assert.Equal(0, List(f).AvailabilityDataRows);
				Ui.Click(f, "QueryButton");
			},
			f => Ui.Press(Ui.Get<Button>(f, "OkButton")),
			f =>
			{
				Assert.Equal(3, List(f).AvailabilityDataRows);
				System.Data.DataSet Bill = new System.Data.DataSet(), Result = null;
				System.Data.DataTable Main = Bill.Tables.Add("MainTable");
				Main.Columns.Add("QuoteMainID");
				Main.Columns.Add("BillDate");
				Main.Rows.Add("9", System.DateTime.Today.ToString("yyyy-MM-dd"));
				Bill.Tables.Add("Grid");
				// A quote dated today is inserted straight through the server. Refresh reruns the
				// last search, so it now shows four.
				Assert.True(CommonFunction.ServerOperation("Cg_QuoteBill_Insert", null, Bill, ref Result));
				Ui.Click(f, "RefreshButton");
				Assert.Equal(4, List(f).AvailabilityDataRows);
			});
	}

	[Fact]
	public void BrowseOpensTheSelectedQuoteAndNothingOnAnEmptyList()
	{
		Ui.Start();
		Ui.Run(
			f =>
			{
				// Browse on an empty list opens nothing, so this step carries on in the list.
				Ui.Click(f, "BrowseButton");
				Ui.ListAll(f);
				List(f).Select(2, 2);
				// Double-clicking row 2 opens that quote in the bill in operation state 2. The
				// bill shows its checker and its two lines, with the supplier read-only.
				Ui.Call(List(f), "OnDoubleClick", System.EventArgs.Empty);
			},
			f =>
			{
				Cg_QuoteBill Bill = Assert.IsType<Cg_QuoteBill>(f);
				Assert.Equal(2, Bill.OperationState);
				Assert.Equal("BJ202611250002", Ui.Text(f, "QuoteCode"));
				Assert.Equal("管理员", Ui.Text(f, "CheckerName"));
				Assert.Equal(2, Ui.Get<GridInput>(f, "Grid").AvailabilityDataRows);
				Assert.True(((MyInputText)Ui.Get<Control>(f, "SupplierCode")).ReadOnly);
			});
	}

	[Fact]
	public void AddOpensANewBillWithNewNumbersAndCurrencyDefaults()
	{
		Ui.Start();
		Ui.Run(
			f => Ui.Press(f, Keys.F5),
			f =>
			{
				Cg_QuoteBill Bill = Assert.IsType<Cg_QuoteBill>(f);
				// A new bill has state 0. After three seed quotes the next number is 4, and the
				// code joins BJ, today's date and that number in four digits.
				Assert.Equal(0, Bill.OperationState);
				Assert.Equal("4", Ui.Text(f, "QuoteMainID"));
				Assert.Equal("BJ" + System.DateTime.Today.ToString("yyyyMMdd") + "0004", Ui.Text(f, "QuoteCode"));
				Assert.Equal(System.DateTime.Today.ToString("yyyy-MM-dd"), Ui.Text(f, "BillDate"));
				Assert.Equal("1", ((InputComboBox)Ui.Get<Control>(f, "CompanyID")).Value);
				Assert.Equal("RMB", Ui.Text(f, "ForeignCurrCode"));
				Assert.Equal("人民币", Ui.Text(f, "ForeignCurrName"));
				Assert.Equal("1", Ui.Text(f, "AccRate"));
				Assert.Equal("1", Ui.Text(f, "StandardFlag"));
				// The base currency RMB at rate 1 keeps the rate read-only. While the bill is new,
				// Save is enabled and Add is not.
				Assert.True(((MyInputText)Ui.Get<Control>(f, "AccRate")).ReadOnly);
				Assert.True(Ui.Get<ToolBarButton>(f, "SaveButton").Enabled);
				Assert.False(Ui.Get<ToolBarButton>(f, "AddButton").Enabled);
			});
	}

	[Fact]
	public void CopyOpensANewBillWithTheQuoteAndNoApproval()
	{
		Ui.Start();
		Ui.Run(
			f =>
			{
				Ui.ListAll(f);
				List(f).Select(2, 2);
				// Ctrl+C copies the selected quote under new number 4. Its supplier and lines
				// carry over, while the checker fields start empty.
				Ui.Press(f, Keys.Control | Keys.C);
			},
			f =>
			{
				Assert.Equal(0, Assert.IsType<Cg_QuoteBill>(f).OperationState);
				Assert.Equal("4", Ui.Text(f, "QuoteMainID"));
				Assert.EndsWith("0004", Ui.Text(f, "QuoteCode"));
				Assert.Equal("S002", Ui.Text(f, "SupplierCode"));
				Assert.Equal("", Ui.Text(f, "Checker") + Ui.Text(f, "CheckerName") + Ui.Text(f, "CheckDate"));
				Assert.Equal(2, Ui.Get<GridInput>(f, "Grid").AvailabilityDataRows);
			});
	}

	[Fact]
	public void HelpListsTheToolbarAndExitCloses()
	{
		Ui.Start();
		Ui.Run(
			f => Ui.Click(f, "SysHelpButton"),
			f =>
			{
				Assert.Contains("新增一张单据(F5)", Assert.Single(Ui.Messages));
				Ui.Click(f, "ExitButton");
				Assert.False(f.Visible);
			});
	}

	[Fact]
	public void AddAndCopyAreRefusedWithoutTheEditRight()
	{
		// The guest user lacks the edit right. Each of the four attempts (Add button, F5, Copy
		// button, Ctrl+C) leaves the list on top and adds one refusal message.
		Ui.Start("guest");
		Ui.Run(
			f =>
			{
				Ui.ListAll(f);
				Ui.Click(f, "AddButton");
			},
			f => Ui.Press(f, Keys.F5),
			f => Ui.Click(f, "CopyButton"),
			f => Ui.Press(f, Keys.Control | Keys.C),
			f =>
			{
				Assert.IsType<Cg_QuoteList>(f);
				Assert.Equal(4, Ui.Messages.FindAll(m => m.Contains("没有此项操作的权限")).Count);
			});
	}
}
