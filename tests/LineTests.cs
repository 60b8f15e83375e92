/*
 * Exercises line arithmetic on the quote bill grid. Each test opens a new bill from the list and
 * types into cells as a user would. It then checks the recalculated amounts, the base-currency
 * columns driven by the rate, which columns may be edited, and the totals label.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZENLEREX.Win.UserControl;

public class LineTests
{
	static GridInput Grid(Form Form)
	{
		return Ui.Get<GridInput>(Form, "Grid");
	}

	static bool AccRateReadOnly(Form Form)
	{
		return ((MyInputText)Ui.Get<Control>(Form, "AccRate")).ReadOnly;
	}

	/// <summary>A new bill (F5 on the list) whose steps run with its grid.</summary>
	static void InNewBill(System.Action<Form, GridInput> Step)
	{
		Ui.Start();
		// The first step presses F5 on the list. The second runs on whichever form is then on top,
		// the new bill. Once it returns, Ui.Run closes the open forms.
		Ui.Run(f => Ui.Press(f, Keys.F5), f => Step(f, Grid(f)));
	}

	[Fact]
	public void TypingALineRecalculatesItInBothCurrenciesAndTheTotals()
	{
		InNewBill((f, g) =>
		{
			Ui.Type(f, "ForeignCurrCode", "USD");
			Ui.Cell(g, 1, "MaterialCode", "M1");
			Assert.Equal(3, g.Rows.Count);
			Ui.Cell(g, 1, "TaxRate", "0.13");
			Ui.Cell(g, 1, "InTaxPriceYb", "11.3");
			Ui.Cell(g, 1, "Quantity", "10");
			// With tax 0.13, price 11.3 and quantity 10, the gross amount is 11.3 × 10 = 113.00,
			// the net is 113 / 1.13 = 100.00, the tax is 13.00 and the net price is 10. The USD
			// rate of 7 turns these into 791.00, 700.00, 91.00, 70 and 79.1 in base currency.
			Assert.Equal(new object[] { 113.00m, 100.00m, 13.00m, 10m, 791.00m, 700.00m, 91.00m, 70m, 79.1m },
				new[] { "InTaxMoneyYb", "MoneyYb", "TaxMoneyYb", "PriceYb", "InTaxMoneyBb", "MoneyBb", "TaxMoneyBb", "PriceBb", "InTaxPriceBb" }
				.Select(c => g[1, c]).ToArray());
			Assert.Contains("含税金额: 113.00", g.SumLabel.Text);
			// Changing the amount works back to the price: 226 / 10 = 22.6, and the net is 226 /
			// 1.13 = 200.00.
			Ui.Cell(g, 1, "InTaxMoneyYb", "226");
			Assert.Equal(22.6m, g[1, "InTaxPriceYb"]);
			Assert.Equal(200.00m, g[1, "MoneyYb"]);
			// A new tax rate keeps the gross amount and splits it again: 226 / 1.17 = 193.16 net
			// and 32.84 tax. The base-currency total is 226 × 7 = 1582.00.
			Ui.Cell(g, 1, "TaxRate", "0.17");
			Assert.Equal(193.16m, g[1, "MoneyYb"]);
			Assert.Equal(32.84m, g[1, "TaxMoneyYb"]);
			Assert.Contains("本币含税金额: 1582.00", g.SumLabel.Text);
			// With quantity 0 the net amount still follows the gross amount and the tax rate, but
			// no unit price is derived.
			Ui.Cell(g, 1, "Quantity", "0");
			Ui.Cell(g, 1, "InTaxMoneyYb", "113");
			Ui.Cell(g, 1, "TaxRate", "0.13");
			Assert.Equal(100.00m, g[1, "MoneyYb"]);
			Assert.Null(g[1, "PriceYb"]);
			// Row 2 has no material, so a price and quantity there produce no amount.
			Ui.Cell(g, 2, "InTaxPriceYb", "5");
			Ui.Cell(g, 2, "Quantity", "2");
			Assert.Null(g[2, "InTaxMoneyYb"]);
		});
	}

	[Fact]
	public void SecondaryQuantityFollowsAFixedUnitSetsAFloatingRateAndZeroClears()
	{
		InNewBill((f, g) =>
		{
			Ui.Cell(g, 1, "MaterialCode", "M1");
			g[1, "AssiUnitName"] = "箱";
			g[1, "ConverRate"] = 3m;
			g[1, "IsFloat"] = false;
			g[1, "InTaxPriceYb"] = 11.3m;
			g[1, "TaxRate"] = 0.13m;
			Ui.Cell(g, 1, "AssiQuantity", "4");
			Assert.Equal(12m, g[1, "Quantity"]);
			Assert.Equal(135.60m, g[1, "InTaxMoneyYb"]);
			Ui.Cell(g, 1, "AssiUnitName", "盒");
			Assert.Equal(4m, g[1, "AssiQuantity"]);
			g[1, "IsFloat"] = true;
			Ui.Cell(g, 1, "AssiQuantity", "6");
			Assert.Equal(2m, g[1, "ConverRate"]);
			Assert.Equal(12m, g[1, "Quantity"]);
			g[1, "IsFloat"] = false;
			Ui.Cell(g, 1, "AssiQuantity", "0");
			Assert.Null(g[1, "Quantity"]);
			Assert.Null(g[1, "InTaxMoneyYb"]);
			g[1, "IsFloat"] = true;
			Ui.Cell(g, 1, "AssiQuantity", "0");
			Assert.Null(g[1, "Quantity"]);
			Assert.Null(g[1, "PriceYb"]);
		});
	}

	[Fact]
	public void SecondaryPackageAndGradeColumnsOpenOnlyWhereTheLineAllowsThem()
	{
		InNewBill((f, g) =>
		{
			Ui.Cell(g, 1, "MaterialCode", "M1");
			Ui.Cell(g, 2, "MaterialCode", "M2");
			g[1, "AssiUnitName"] = "箱";
			g[1, "IsPackageManage"] = true;
			g[2, "IsPackageManage"] = false;
			g[1, "IsGradeManage"] = false;
			foreach (string Column in new[] { "AssiQuantity", "PackageName", "GradeCode" })
			{
				g.Select(1, g.Cols[Column].Index);
				bool First = g.Cols[Column].AllowEditing;
				g.Select(2, g.Cols[Column].Index);
				Assert.Equal(new[] { Column != "GradeCode", false }, new[] { First, g.Cols[Column].AllowEditing });
			}
			g[2, "IsGradeManage"] = true;
			g.Select(1, 1);
			Ui.Cell(g, 2, "GradeCode", "A");
			Assert.Equal("A", g[2, "GradeCode"]);
		});
	}

	[Fact]
	public void ACurrencyOrRateChangeConvertsEveryLineAndTheBaseCurrencyLocksTheRate()
	{
		InNewBill((f, g) =>
		{
			Ui.Cell(g, 1, "MaterialCode", "M1");
			Ui.Cell(g, 2, "MaterialCode", "M2");
			g[1, "InTaxMoneyYb"] = 100m;
			g[2, "InTaxMoneyYb"] = 50m;
			Ui.Type(f, "ForeignCurrCode", "USD");
			Assert.Equal(new[] { "美元", "7", "0" }, new[] { Ui.Text(f, "ForeignCurrName"), Ui.Text(f, "AccRate"), Ui.Text(f, "StandardFlag") });
			Assert.False(AccRateReadOnly(f));
			Assert.Equal(new object[] { 700.00m, 350.00m }, new[] { g[1, "InTaxMoneyBb"], g[2, "InTaxMoneyBb"] });
			Ui.Type(f, "AccRate", "8");
			Assert.Equal(new object[] { 800.00m, 400.00m }, new[] { g[1, "InTaxMoneyBb"], g[2, "InTaxMoneyBb"] });
			Ui.Type(f, "ForeignCurrCode", "RMB");
			Assert.True(AccRateReadOnly(f));
			Assert.Equal(100.00m, g[1, "InTaxMoneyBb"]);
			Ui.Type(f, "ForeignCurrCode", "XXX");
			Assert.Contains("XXX", Assert.Single(Ui.Messages));
		});
	}
}
