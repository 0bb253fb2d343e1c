/*
 * Extracts the VAT part of a VAT-inclusive amount as amount × rate / (100 + rate), so 121 at a
 * rate of 21 gives 21.
 */
using CyroRex.Math;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Helpers
{
    public static class VATHelper
    {
        public static Money GetVATFromAmount(Money amount, byte vatRate)
        {
            return GetVATFromAmount(amount, (VatRate)(decimal)vatRate);
        }

        public static Money GetVATFromAmount(Money amount, VatRate vatRate)
        {
            return new Money(amount.Amount * (decimal)vatRate / (100m + (decimal)vatRate), amount.CurrencyLabel);
        }
    }
}
