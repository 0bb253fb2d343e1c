/*
 * Splits a VAT-inclusive total for one rate into its VAT amount and its VAT base, computed once in
 * the constructor.
 */
using CyroRex.Math;
using CyroRex.mPOS.Core.Helpers;

namespace CyroRex.mPOS.Core.Models
{
    public sealed class VatSummaryItem
    {
        #region Ctors

        public VatSummaryItem(Money totalAmount, VatRate rate)
        {
            this.Amount     = totalAmount;
            this.Rate       = rate;
            this.VatAmount  = VATHelper.GetVATFromAmount(totalAmount, rate);
            // The base is what remains of the total after the VAT is removed.
            this.VatBase    = totalAmount - VatAmount;
        }

        #endregion
        
        #region Properties
        
        public Money Amount { get; }
        
        public VatRate Rate { get; }

        public Money VatAmount { get; }

        public Money VatBase { get; }

        #endregion
    }
}
