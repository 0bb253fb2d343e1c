/*
 * Maps a foreign-currency price, together with its domestic currency label and exchange rate, to
 * and from the ForeignPrice model by copying the four values.
 */
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class ForeignPriceDto
    {
        public decimal Amount { get; set; }

        public string CurrencyLabel { get; set; }

        public string DomesticCurrencyLabel { get; set; }

        public decimal ExchangeRate { get; set; }

        public static ForeignPriceDto Create(ForeignPrice price)
        {
            return new ForeignPriceDto
            {
                Amount = price.Amount,
                CurrencyLabel = price.CurrencyLabel,
                DomesticCurrencyLabel = price.DomesticCurrencyLabel,
                ExchangeRate = price.ExchangeRate,
            };
        }

        public ForeignPrice ToForeignPrice()
        {
            // The arguments are passed by position as amount, currency label, domestic currency
            // label and exchange rate; reordering them here would swap values in the model.
            return new ForeignPrice(
                Amount,
                CurrencyLabel,
                DomesticCurrencyLabel,
                ExchangeRate
            );
        }
    }
}
