namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// A total amount including VAT at one VAT rate, split into the VAT base and the VAT amount.
    /// </summary>
    public sealed class VatRateTaxSummary
    {
        private VatRateTaxSummary(VatRate vatRate, Price totalAmount, Price vatAmount)
        {
            VatRate = vatRate;
            TotalAmount = totalAmount;
            VatAmount = vatAmount;
            VatBaseAmount = totalAmount - vatAmount;
        }

        public VatRate VatRate { get; }

        public Price TotalAmount { get; }

        public Price VatAmount { get; }

        public Price VatBaseAmount { get; }

        /// <summary>
        /// The VAT is taken out of the total, and the base is the rest, so base and VAT add up to the total.
        /// </summary>
        public static VatRateTaxSummary FromTotalAmount(Price totalAmount, VatRate vatRate)
        {
            return new VatRateTaxSummary(vatRate, totalAmount, totalAmount.ToVatAmountFromTotalAmount(vatRate));
        }
    }
}
