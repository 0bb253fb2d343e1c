namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// A unit price including VAT at one VAT rate, split into the VAT base and the VAT amount.
    /// </summary>
    public sealed class UnitPriceVatRateTaxSummary
    {
        private UnitPriceVatRateTaxSummary(VatRate vatRate, UnitPrice totalAmount, UnitPrice vatAmount)
        {
            VatRate = vatRate;
            TotalAmount = totalAmount;
            VatAmount = vatAmount;
            VatBaseAmount = totalAmount - vatAmount;
        }

        public VatRate VatRate { get; }

        public UnitPrice TotalAmount { get; }

        public UnitPrice VatAmount { get; }

        public UnitPrice VatBaseAmount { get; }

        /// <summary>
        /// The VAT is taken out of the total, and the base is the rest, so base and VAT add up to the total.
        /// </summary>
        public static UnitPriceVatRateTaxSummary FromTotalAmount(UnitPrice totalAmount, VatRate vatRate)
        {
            return new UnitPriceVatRateTaxSummary(vatRate, totalAmount, totalAmount.ToVatAmountFromTotalAmount(vatRate));
        }
    }
}
