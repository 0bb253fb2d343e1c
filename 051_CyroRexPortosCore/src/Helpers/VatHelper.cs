/*
 * Computes the VAT part of a Price or UnitPrice, either from a net base amount or from a
 * VAT-inclusive total. The input's currency label is kept, and no rounding is applied.
 */
namespace CyroRex.Portos.Core.Helpers
{
    using Models;

    internal static class VatHelper
    {
        public static Price GetVatFromVatBaseAmount(Price vatBaseAmount, VatRate vatRate)
        {
            decimal amount = GetVatAmountFromVatBaseAmount(vatBaseAmount.Amount, vatRate);

            return new Price(amount, vatBaseAmount.CurrencyLabel);
        }

        public static Price GetVatFromTotalAmount(Price totalAmount, VatRate vatRate)
        {
            decimal amount = GetVatAmountFromTotalAmount(totalAmount.Amount, vatRate);

            return new Price(amount, totalAmount.CurrencyLabel);
        }

        public static UnitPrice GetVatFromVatBaseAmount(UnitPrice vatBaseAmount, VatRate vatRate)
        {
            decimal amount = GetVatAmountFromVatBaseAmount(vatBaseAmount.Amount, vatRate);

            return new UnitPrice(amount, vatBaseAmount.CurrencyLabel);
        }

        public static UnitPrice GetVatFromTotalAmount(UnitPrice totalAmount, VatRate vatRate)
        {
            decimal amount = GetVatAmountFromTotalAmount(totalAmount.Amount, vatRate);

            return new UnitPrice(amount, totalAmount.CurrencyLabel);
        }

        private static decimal GetVatAmountFromVatBaseAmount(decimal vatBaseAmount, decimal vatRate)
        {
            // Example: a base of 100 at rate 20 gives 100 × 0.20 = 20.
            return vatBaseAmount * (vatRate / 100m);
        }

        private static decimal GetVatAmountFromTotalAmount(decimal totalAmount, decimal vatRate)
        {
            // Extracts VAT already contained in a gross total. Example: a total of 120 at rate 20
            // gives 120 × 20 / 120 = 20. At rate 0 the result is 0.
            return totalAmount * vatRate / (100m + vatRate);
        }
    }
}
