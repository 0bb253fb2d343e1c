using System.Globalization;
using WellaLio;
using WellaLio.Core.Data;

namespace WellaLio.Core.Tests;

public class AmountTests
{
    [Fact]
    public void ItemPriceRoundsHalfCentsAwayFromZero()
    {
        // 0.05 × 1.5 = 0.075 becomes 0.08, and -0.075 becomes -0.08, the same magnitude on both
        // sides of zero.
        Assert.Equal(0.08m, (decimal)((UnitPriceAmount)0.05m * (Quantity)1.5m));
        Assert.Equal(-0.08m, (decimal)((UnitPriceAmount)(-0.05m) * (Quantity)1.5m));
    }

    [Fact]
    public void AmountRejectsFractionsOfCentsAndOverflow()
    {
        // A third decimal place is rejected, not rounded.
        Assert.Throws<ArgumentOutOfRangeException>(() => new Amount(1.005m));
        // The sum 11,000,000 lies beyond the range Amount allows, so the addition throws instead
        // of wrapping.
        Assert.Throws<ArgumentOutOfRangeException>(() => (Amount)6000000m + (Amount)5000000m);
    }

    [Fact]
    public void QuantityFormatsInCompositeText()
    {
        // Composite formatting calls IFormattable with no format, or with a standard specifier.
        Assert.Equal("1.5x", string.Format(CultureInfo.InvariantCulture, "{0}", (Quantity)1.5m));
        Assert.Equal("1.50x", string.Format(CultureInfo.InvariantCulture, "{0:0.00}", (Quantity)1.5m));
    }

    [Fact]
    public void VatIsExtractedFromGrossAmountsPerRate()
    {
        // The summary that VatRatesTaxSummary.Create builds from the items, one per rate.
        var summary = (VatRatesTaxSummary)Internals.New(typeof(VatRatesTaxSummary), (ICollection<VatRateTaxSummary>)new[]
        {
            new VatRateTaxSummary(12.00m, VatRate.Basic),
            new VatRateTaxSummary(10.00m, VatRate.Reduced),
            new VatRateTaxSummary(3.00m, VatRate.None),
        });

        // Gross 12.00 holds 2.00 VAT (base 10.00). Gross 10.00 holds 0.91 VAT on a base of 9.09.
        Assert.Equal(2.00m, (decimal)summary.BasicVat.VatAmount);
        Assert.Equal(0.91m, (decimal)summary.ReducedVat.VatAmount);
        Assert.Equal(9.09m, (decimal)summary.ReducedVat.VatBase);
        // VatRate.None counts as non-taxable, not as tax-free, so the 3.00 shows up only in
        // TotalNonTaxableAmount.
        Assert.Equal(0m, (decimal)summary.TaxFree.TotalAmount);
        // 12.00 + 10.00 = 22.00 taxable, 2.00 + 0.91 = 2.91 VAT, and 22.00 + 3.00 = 25.00 in
        // total.
        Assert.Equal(22.00m, (decimal)summary.TotalTaxableAmount);
        Assert.Equal(3.00m, (decimal)summary.TotalNonTaxableAmount);
        Assert.Equal(2.91m, (decimal)summary.TotalVatAmout);
        Assert.Equal(25.00m, (decimal)summary.TotalAmount);
    }
}
