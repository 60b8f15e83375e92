using System.Data;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Client.Cg;
using ZENLEREX.Win.UserControl;

public class BillTests
{
	static GridInput Grid(Form Form)
	{
		return Ui.Get<GridInput>(Form, "Grid");
	}

	static int State(Form Form)
	{
		return ((Cg_QuoteBill)Form).OperationState;
	}

	/// <summary>A new bill (F5 on the list) with supplier, inquiry and one line from 1 to 5 ordered.</summary>
	static void NewBill(Form Bill, string Supplier, string AskPrice)
	{
		Assert.Equal(0, State(Bill));
		Ui.Type(Bill, "SupplierCode", Supplier);
		Ui.Type(Bill, "AskPriceCode", AskPrice);
		Ui.Cell(Grid(Bill), 1, "MaterialCode", "M9");
		Ui.Cell(Grid(Bill), 1, "Quantity", "10");
		Ui.Cell(Grid(Bill), 1, "BeginOrderQuan", "1");
		Ui.Cell(Grid(Bill), 1, "EndOrderQuan", "5");
	}

	[Fact]
	public void SaveInsertsTheQuoteThatTheListThenShows()
	{
		Ui.Start();
		Ui.Run(
			f => { Ui.ListAll(f); Ui.Press(f, Keys.F5); },
			f =>
			{
				NewBill(f, "S003", "XJ9");
				Assert.Equal("环球工业品贸易公司", Ui.Text(f, "SupplierName"));
				Ui.Press(f, Keys.F6);
				Assert.Equal(2, State(f));
				Assert.True(Ui.Get<ToolBarButton>(f, "CheckButton").Enabled);
				Ui.Click(f, "ExitButton");
			},
			f => Ui.Open(f, 4),
			f =>
			{
				Assert.Equal("S003", Ui.Text(f, "SupplierCode"));
				Assert.Equal("XJ9", Ui.Text(f, "AskPriceCode"));
				Assert.Equal(1, Grid(f).AvailabilityDataRows);
				Assert.Equal("M9", Grid(f)[1, "MaterialCode"]);
				Assert.Equal(10m, Grid(f)[1, "Quantity"]);
			});
	}

	[Fact]
	public void SaveRefusesAnEmptyRequiredFieldAndABadOrderRange()
	{
		Ui.Start();
		Ui.Run(
			f => Ui.Press(f, Keys.F5),
			f =>
			{
				Ui.Click(f, "SaveButton");
				NewBill(f, "S003", "XJ9");
				Ui.Cell(Grid(f), 1, "BeginOrderQuan", "");
				Ui.Cell(Grid(f), 1, "EndOrderQuan", "");
				Ui.Click(f, "SaveButton");
			},
			f =>
			{
				Ui.Cell(Grid(f), 1, "BeginOrderQuan", "6");
				Ui.Cell(Grid(f), 1, "EndOrderQuan", "5");
				Ui.Click(f, "SaveButton");
				Assert.Equal(0, State(f));
			},
			f =>
			{
				Assert.Equal(3, Ui.Messages.Count);
				Assert.Contains("供应商", Ui.Messages[0]);
				Assert.Contains("不能同时为空", Ui.Messages[1]);
				Assert.Contains("不能大于", Ui.Messages[2]);
				Assert.Null(Ui.Server("Cg_QuoteBill_QueryOne", "QuoteMainID", "4"));
			});
	}

	[Fact]
	public void ANewQuoteForAnOpenQuotesSupplierAndInquiryAsksToCloseIt()
	{
		Ui.Start();
		Ui.Run(
			f => Ui.Press(f, Keys.F5),
			f =>
			{
				NewBill(f, "S001", "XJ20261201");
				Ui.Answers.Enqueue(DialogResult.No);
				Ui.Click(f, "SaveButton");
			},
			f =>
			{
				Assert.Equal(0, State(f));
				Assert.Null(Ui.Server("Cg_QuoteBill_QueryOne", "QuoteMainID", "4"));
				Ui.Answers.Enqueue(DialogResult.Yes);
				Ui.Click(f, "SaveButton");
			},
			f =>
			{
				Assert.Equal(2, State(f));
				Assert.Equal("true", Ui.Server("Cg_QuoteBill_QueryOne", "QuoteMainID", "1").Tables["MainTable"].Rows[0]["Closed"]);
				DataTable Open = Ui.Server("Cg_QuoteBill_ValidateQuoteBill", "SupplierCode", "S001", "AskPriceCode", "XJ20261201").Tables["ReturnTable"];
				Assert.Equal("4", Assert.Single(Open.Select()).ItemArray[0]);
				Assert.All(Ui.Messages, m => Assert.Contains("是否关闭", m));
			});
	}

	[Fact]
	public void UpdateSavesTheChangeAndIsRefusedWhenApproved()
	{
		Ui.Start();
		Ui.Run(
			f => Ui.Open(f, 1),
			f =>
			{
				Ui.Press(f, Keys.F3);
				Assert.Equal(1, State(f));
				Assert.False(((MyInputText)Ui.Get<Control>(f, "SupplierCode")).ReadOnly);
				Ui.Cell(Grid(f), 1, "Quantity", "7");
				Ui.Press(f, Keys.F6);
				Assert.Equal(2, State(f));
				Assert.Equal("7", Ui.Server("Cg_QuoteBill_QueryOne", "QuoteMainID", "1").Tables["Grid"].Rows[0]["Quantity"]);
				Ui.Click(f, "DownRowButton");
				Ui.Click(f, "UpdateButton");
				Assert.Equal(2, State(f));
				Assert.Contains("已审核,不能修改", Assert.Single(Ui.Messages));
			});
	}

	[Fact]
	public void DeleteAsksThenShowsTheNextQuoteAndIsRefusedWhenApproved()
	{
		Ui.Start();
		Ui.Run(
			f => Ui.Open(f, 1),
			f =>
			{
				Ui.Answers.Enqueue(DialogResult.No);
				Ui.Click(f, "DelButton");
			},
			f =>
			{
				Assert.NotNull(Ui.Server("Cg_QuoteBill_QueryOne", "QuoteMainID", "1"));
				Ui.Answers.Enqueue(DialogResult.Yes);
				Ui.Click(f, "DelButton");
			},
			f =>
			{
				Assert.Null(Ui.Server("Cg_QuoteBill_QueryOne", "QuoteMainID", "1"));
				Assert.Equal("2", Ui.Text(f, "QuoteMainID"));
				Ui.Click(f, "DelButton");
			},
			f => Assert.Contains("已审核,不能删除", Ui.Messages[Ui.Messages.Count - 1]));
	}

	[Fact]
	public void QuitReloadsTheBillAndDeleteOnAnEmptyFormSaysSo()
	{
		Ui.Start();
		Ui.Run(
			f => Ui.Open(f, 1),
			f =>
			{
				Ui.Press(f, Keys.F3);
				Ui.Get<Control>(f, "SupplierCode").Text = "S002";
				Ui.Cell(Grid(f), 1, "Quantity", "7");
				Ui.Click(f, "QuitButton");
				Assert.Equal(2, State(f));
				Assert.Equal("S001", Ui.Text(f, "SupplierCode"));
				Assert.Equal(120m, Grid(f)[1, "Quantity"]);
				Ui.Click(f, "ExitButton");
			},
			f =>
			{
				((ZENLEREX.Win.Frm.FrmList)f).QueryCondition = new ZENLEREX.Win.Common.ConsultQueryParameter("SupplierCode", "none");
				Ui.Click(f, "RefreshButton");
				Ui.Click(f, "AddButton");
			},
			f =>
			{
				Ui.Click(f, "QuitButton");
				Assert.Equal("", Ui.Text(f, "QuoteMainID"));
				Ui.Click(f, "DelButton");
				Assert.Contains("当前无可操作的单据", Assert.Single(Ui.Messages));
			});
	}

	[Fact]
	public void ApproveAndUnapproveSetAndClearTheApproval()
	{
		Ui.Start();
		Ui.Run(
			f => Ui.Open(f, 1),
			f =>
			{
				Ui.Click(f, "CheckButton");
				Assert.Equal("管理员", Ui.Text(f, "CheckerName"));
				Assert.NotEqual("", Ui.Text(f, "CheckDate"));
				Assert.True(Ui.Get<ToolBarButton>(f, "AbandonCheckButton").Enabled);
				Assert.False(Ui.Get<ToolBarButton>(f, "CheckButton").Enabled);
				Assert.Equal("admin", Ui.Server("Cg_QuoteBill_QueryOne", "QuoteMainID", "1").Tables["MainTable"].Rows[0]["Checker"]);
				Ui.Click(f, "AbandonCheckButton");
				Assert.Equal("", Ui.Text(f, "Checker") + Ui.Text(f, "CheckerName") + Ui.Text(f, "CheckDate"));
				Assert.True(Ui.Get<ToolBarButton>(f, "CheckButton").Enabled);
				Assert.Equal("", Ui.Server("Cg_QuoteBill_QueryOne", "QuoteMainID", "1").Tables["MainTable"].Rows[0]["Checker"]);
			});
	}

	[Fact]
	public void ApproveIsRefusedWithoutTheCheckRight()
	{
		Ui.Start("buyer");
		Ui.Run(
			f => Ui.Open(f, 1),
			f =>
			{
				Ui.Click(f, "CheckButton");
				Assert.Contains("没有此项操作的权限", Assert.Single(Ui.Messages));
				Assert.Equal("", Ui.Text(f, "CheckerName"));
				Assert.Equal("", Ui.Server("Cg_QuoteBill_QueryOne", "QuoteMainID", "1").Tables["MainTable"].Rows[0]["Checker"]);
			});
	}

	[Fact]
	public void FirstPreviousNextLastWalkTheListsQuotes()
	{
		Ui.Start();
		Ui.Run(
			f => Ui.Open(f, 2),
			f =>
			{
				Ui.Click(f, "HeadRowButton");
				Assert.Equal("1", Ui.Text(f, "QuoteMainID"));
				Ui.Click(f, "TopRowButton");
				Assert.Equal("1", Ui.Text(f, "QuoteMainID"));
				Ui.Press(f, Keys.Control | Keys.PageDown);
				Assert.Equal("2", Ui.Text(f, "QuoteMainID"));
				Ui.Press(f, Keys.Control | Keys.End);
				Assert.Equal("3", Ui.Text(f, "QuoteMainID"));
				Ui.Click(f, "DownRowButton");
				Assert.Equal("3", Ui.Text(f, "QuoteMainID"));
				Ui.Press(f, Keys.Control | Keys.PageUp);
				Assert.Equal("2", Ui.Text(f, "QuoteMainID"));
				Ui.Press(f, Keys.Control | Keys.Home);
				Assert.Equal("1", Ui.Text(f, "QuoteMainID"));
				Ui.Click(f, "EndRowButton");
				Assert.Equal("3", Ui.Text(f, "QuoteMainID"));
			});
	}

	[Fact]
	public void HelpListsTheBillToolbarAndExitClosesIt()
	{
		Ui.Start();
		Ui.Run(
			f => Ui.Open(f, 1),
			f =>
			{
				Ui.Click(f, "SysHelpButton");
			},
			f => Ui.Press(f, Keys.F1),
			f =>
			{
				Assert.Equal(2, Ui.Messages.Count);
				Assert.All(Ui.Messages, m => Assert.Contains("保存单据(F6)", m));
				Ui.Click(f, "ExitButton");
			},
			f => Assert.IsType<Cg_QuoteList>(f));
	}
}
