/*
 * Aggregates per-rate tax summaries into totals, splitting taxable entries from those whose rate
 * IsNone. VatRateTaxSummary derives the VAT contained in a gross amount at its rate.
 * VatRatesTaxSummary sums those per-rate figures once, at construction, and keeps an immutable
 * copy for enumeration and for the filtered views.
 */
using System.Collections;
using System.Collections.Immutable;
using CommunityToolkit.Diagnostics;

namespace WellaLio;

public sealed class VatRatesTaxSummary : IEnumerable<VatRateTaxSummary>
{
    private readonly IImmutableList<VatRateTaxSummary> _taxSummaries;

    internal VatRatesTaxSummary(ICollection<VatRateTaxSummary> summaries)
    {
        Guard.IsNotNull(summaries);

        _taxSummaries = summaries.ToImmutableList();

        var taxableSummaries = summaries //
            .Where(s => !s.VatRate.IsNone);

        TotalTaxableAmount = (Amount)taxableSummaries.Sum(s => (decimal)s.TotalAmount);
        TotalVatBase = (Amount)taxableSummaries.Sum(s => (decimal)s.VatBase);
        TotalVatAmout = (Amount)taxableSummaries.Sum(s => (decimal)s.VatAmount);

        TotalNonTaxableAmount = (Amount)summaries //
            .Where(s => s.VatRate.IsNone) //
            .Sum(s => (decimal)s.TotalAmount);

        // Each summary is either taxable or not, so this equals the sum of every summary's
        // TotalAmount.
        TotalAmount = TotalTaxableAmount + TotalNonTaxableAmount;
    }

    public Amount TotalVatBase { get; }

    public Amount TotalVatAmout { get; }

    public Amount TotalTaxableAmount { get; }

    public Amount TotalNonTaxableAmount { get; }

    public Amount TotalAmount { get; }

    /// <summary>
    /// Filters on each call and returns a new list.
    /// </summary>
    public IImmutableList<VatRateTaxSummary> GetTaxableTaxSummaries() => _taxSummaries //
        .Where(s => !s.VatRate.IsNone) //
        .ToImmutableList();

    public IImmutableList<VatRateTaxSummary> GetNonTaxableTaxSummaries() => _taxSummaries //
        .Where(s => s.VatRate.IsNone) //
        .ToImmutableList();

    public static VatRatesTaxSummary Create(IEnumerable<ReceiptItem> items) => items.ToVatRatesTaxSummary();

    public IEnumerator<VatRateTaxSummary> GetEnumerator() => _taxSummaries.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public sealed class VatRateTaxSummary
{
    public VatRateTaxSummary(Amount totalAmount, VatRate vatRate)
    {
        TotalAmount = totalAmount;
        VatRate = vatRate;

        // If the conversion yields null, rate 0 is used, so VatAmount is 0 and VatBase equals the
        // total.
        var rate = (decimal?)vatRate ?? 0m;
        // VAT is taken out of a gross amount as total × rate / (100 + rate), rounded to two
        // decimals away from zero; e.g. 121 at rate 21 gives 21.00, which leaves a base of 100.00.
        var vatAmount = Math.Round((decimal)(totalAmount * (Quantity)rate) / (100m + rate), 2, MidpointRounding.AwayFromZero);
        var vatBase = (decimal)totalAmount - vatAmount;

        VatAmount = new Amount(vatAmount);
        VatBase = new Amount(vatBase);
    }

    public Amount TotalAmount { get; }

    public VatRate VatRate { get; }

    public Amount VatAmount { get; }

    public Amount VatBase { get; }
}
