/*
 * Per-category VAT figures in which only the gross amount is stored; VAT is calculated from it at
 * the category's rate, and the base is the gross amount minus that VAT.
 */
using CyroRex.mPOS.Core.Helpers;
using CyroRex.mPOS.Core.Models;

using System;

using Money = CyroRex.Math.Money;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Models
{
    internal class VatCategorySummary
    {
        public VatCategorySummary(VatCategory category, VatRate rate, string currencyLabel)
        {
            Category = category;
            Rate = rate;
            Amount = Money.Create(currencyLabel);
        }

        public VatCategory Category { get; }

        public VatRate Rate { get; }

        public Money Vat => VATHelper.GetVATFromAmount(Amount, Rate);

        public Money Base => Amount - Vat;

        public Money Amount { get; set; }
    }
}
