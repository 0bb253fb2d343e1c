extern alias portos;

using portos::CyroRex.Calrevo.Core.Validation;
using portos::CyroRex.Portos.Core.Helpers;
using portos::CyroRex.Portos.Core.Models;
using Xunit;

namespace CyroRex.Portos.Core.Tests;

/// <summary>
/// Rules of the Portos core (051): discounts, foreign payments, tax summaries, stock value and cash transfers.
/// </summary>
public class PortosCoreRulesTests
{
    [Fact]
    public void CombinedDiscountRate_AppliesTheRatesOneAfterAnother()
    {
        // 100 less 50 % is 50, less 20 % is 40: a combined discount of 60 %, not 70 %.
        var combined = DiscountRateHelper.GetCombinedDiscountRate(new DiscountRate(50m), new DiscountRate(20m));

        Assert.Equal(60m, (decimal)combined);
    }

    [Fact]
    public void CombinedDiscountRate_MissingTicketRateCountsAsNoDiscount()
    {
        var combined = DiscountRateHelper.GetCombinedDiscountRate(new DiscountRate(12.5m), null);

        Assert.Equal(12.5m, (decimal)combined);
    }

    [Fact]
    public void DiscountRate_OutOfRangeOrOverPreciseIsRefused()
    {
        Assert.Throws<ArgumentOutOfRangeException>(() => new DiscountRate(100.01m));
        Assert.Throws<ArgumentOutOfRangeException>(() => new DiscountRate(10.005m));
    }

    [Fact]
    public void ForeignPrice_ToDomesticPrice_DividesByTheExchangeRate()
    {
        var payment = new ForeignPrice(110m, "USD", "EUR", 1.1m);

        var domestic = payment.ToDomesticPrice();

        Assert.Equal(100m, domestic.Amount);
        Assert.Equal("EUR", domestic.CurrencyLabel);
    }

    [Fact]
    public void VatRateTaxSummary_SplitsTheTotalIntoBaseAndVat()
    {
        var summary = VatRateTaxSummary.FromTotalAmount(new Price(12m, "EUR"), new VatRate(20m));

        Assert.Equal(2m, summary.VatAmount.Amount);
        Assert.Equal(10m, summary.VatBaseAmount.Amount);
    }

    [Fact]
    public void Plu_AveragePurchasePrice_IsStockValueOverQuantityOnlyForPositiveStock()
    {
        var plu = new Plu { StockValue = new UnitPrice(100m, "EUR"), StockQuantity = new CyroRex.Math.Quantity(4m, "ks") };
        Assert.Equal(25m, plu.AveragePurchasePrice!.Value.Amount);

        plu.StockQuantity = new CyroRex.Math.Quantity(0m, "ks");
        Assert.Null(plu.AveragePurchasePrice);
    }

    [Fact]
    public void CashTransfers_PositiveAmountsAreDepositsTheOthersWithdrawals()
    {
        var transfers = new CashTransfers(new List<CashTransfer>
        {
            new CashTransfer(new Price(20m, "EUR"), DateTime.UtcNow, null),
            new CashTransfer(new Price(-5m, "EUR"), DateTime.UtcNow, null),
        });

        Assert.Equal(20m, transfers.GetDeposits().Single().Amount.Amount);
        Assert.Equal(-5m, transfers.GetWithdrawals().Single().Amount.Amount);
    }

    [Fact]
    public void ValidationConstraint_KindsAreFoundByNameAndValue()
    {
        Assert.Equal(ValidationConstraint.Unique, ValidationConstraint.FromName("Unique"));
        Assert.Equal(ValidationConstraint.Required, ValidationConstraint.FromValue(1));
        Assert.False(ValidationConstraint.TryParse("Missing", out _));
    }
}
