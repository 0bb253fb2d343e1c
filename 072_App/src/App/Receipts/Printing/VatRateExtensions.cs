/*
 * Maps a VAT rate to its one-letter code: Basic is A, Reduced is B, and any other rate is C.
 */
using WellaLio.Core.Data;

namespace App.Receipts.Printing
{
    internal static class VatRateExtensions
    {
        // Methods
        public static char ToVatRateCode(this VatRate rate)
        {
            return (rate == VatRate.Basic ? 'A'
                : rate == VatRate.Reduced ? 'B'
                : 'C');
        }
    }
}
