/*
 * Tests the picker that copies inquiry lines into a new quote bill. Whole inquiries are ticked
 * together, OK needs a ticked line, and the chosen lines fill the bill and its total and are saved
 * with it.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Client.Cg;
using ZENLEREX.Win.UserControl;

public class ReferTests
{
	static GridInput Grid(Form Form)
	{
		return Ui.Get<GridInput>(Form, "Grid");
	}

	static string Ticked(GridInput Grid)
	{
		// One character per data row from 1: x where Select holds true and - otherwise. For
		// example, "xx--" means the first two of four rows are ticked.
		return string.Concat(Enumerable.Range(1, Grid.AvailabilityDataRows).Select(r => true.Equals(Grid[r, "Select"]) ? "x" : "-"));
	}

	[Fact]
	public void PickerTicksWholeInquiriesAndWantsOneLineTicked()
	{
		Ui.Start();
		Ui.Run(
			f => Ui.Press(f, Keys.F5),
			f => Ui.Click(f, "ReferButton"),
			f =>
			{
				Assert.IsType<Cg_QuoteReferAskPriceDsc>(f);
				Ui.Get<Control>(f, "AskPriceCode").Text = "XJ20261202";
				Ui.Press(Ui.Get<Button>(f, "QueryButton"));
				Assert.Equal(2, Grid(f).AvailabilityDataRows);
				Ui.Get<Control>(f, "AskPriceCode").Text = "";
				Ui.Press(Ui.Get<Button>(f, "QueryButton"));
				GridInput g = Grid(f);
				// Rows 1–2 and rows 3–4 each form one inquiry, so a click ticks or clears both
				// rows of its inquiry.
				Ui.ClickCell(g, 1, "Select");
				Assert.Equal("xx--", Ticked(g));
				Ui.ClickCell(g, 2, "Select");
				Assert.Equal("----", Ticked(g));
				g.Select(3, g.Cols["Select"].Index);
				// Space reaches the grid as KeyDown and the form as KeyUp, and it ticks row 3's
				// inquiry the way a click would.
				Ui.Call(g, "OnKeyDown", new KeyEventArgs(Keys.Space));
				Ui.Call(f, "OnKeyUp", new KeyEventArgs(Keys.Space));
				Assert.Equal("--xx", Ticked(g));
				Ui.Press(Ui.Get<Button>(f, "AllSelectButton"));
				Assert.Equal("xxxx", Ticked(g));
				Ui.Press(Ui.Get<Button>(f, "AllClearButton"));
				Assert.Equal("----", Ticked(g));
				// With nothing ticked, OK shows one message and the picker stays on top. Cancel
				// then returns to a bill with no lines.
				Ui.Press(Ui.Get<Button>(f, "OkButton"));
			},
			f =>
			{
				Assert.IsType<Cg_QuoteReferAskPriceDsc>(f);
				Assert.Equal("请选定一条询价单分录！", Assert.Single(Ui.Messages));
				Ui.Press(Ui.Get<Button>(f, "CancelOperationButton"));
			},
			f => Assert.Equal(0, Grid(f).AvailabilityDataRows));
	}

	[Fact]
	public void ReferredLinesFillTheBillAndSaveWithIt()
	{
		Ui.Start();
		Ui.Run(
			f => Ui.Press(f, Keys.F5),
			f =>
			{
				Ui.Type(f, "SupplierCode", "S003");
				Ui.Click(f, "ReferButton");
			},
			f =>
			{
				Ui.Press(Ui.Get<Button>(f, "QueryButton"));
				// Row 3 belongs to inquiry XJ20261202, whose two lines fill the bill.
				Ui.ClickCell(Grid(f), 3, "Select");
				Ui.Press(Ui.Get<Button>(f, "OkButton"));
			},
			f =>
			{
				GridInput g = Grid(f);
				Assert.Equal("XJ20261202", Ui.Text(f, "AskPriceCode"));
				Assert.Equal(2, g.AvailabilityDataRows);
				System.Data.DataTable Lines = Ui.Server("Cg_QuoteBill_ReferAskPriceQuery", "AskPriceCode", "XJ20261202").Tables["ReturnTable"];
				// Grid values are formatted with the invariant culture so they compare equal to
				// the server's strings.
				foreach (string Column in new[] { "MaterialCode", "UnitName", "TaxRate", "InTaxPriceYb", "InTaxMoneyYb" })
					Assert.Equal(Lines.Rows[0][Column], string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", g[1, Column]));
				Assert.Contains("含税金额: " + (decimal.Parse((string)Lines.Rows[0]["InTaxMoneyYb"]) + decimal.Parse((string)Lines.Rows[1]["InTaxMoneyYb"])), g.SumLabel.Text);
				// F6 saves the bill, which moves it to state 2, and the server then holds both
				// lines under quote 4.
				Ui.Press(f, Keys.F6);
				Assert.Equal(2, ((Cg_QuoteBill)f).OperationState);
				Assert.Equal(2, Ui.Server("Cg_QuoteBill_QueryOne", "QuoteMainID", "4").Tables["Grid"].Rows.Count);
			});
	}
}
