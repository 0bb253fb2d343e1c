using System.Collections.Generic;

namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// The tax summaries of a ticket, one per VAT rate, in one currency.
    /// </summary>
    public sealed class VatRatesTaxSummary
    {
        public VatRatesTaxSummary(string currencyLabel, IReadOnlyList<VatRateTaxSummary> vatRateSummaries)
        {
            CurrencyLabel = currencyLabel;
            VatRateSummaries = vatRateSummaries;
        }

        public string CurrencyLabel { get; }

        public IReadOnlyList<VatRateTaxSummary> VatRateSummaries { get; }
    }
}
