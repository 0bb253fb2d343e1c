/*
 * Carries an amount with its currency label, its domestic currency label and its exchange rate,
 * and converts to and from MoneyInfo by copying all four values.
 */
using CyroRex.Math;

namespace CyroRex.mPOS.Core.DTOs
{
    public class MoneyInfoDto
    {
        public decimal Amount { get; set; }
        public string CurrencyLabel { get; set; }
        public string DomesticCurrencyLabel { get; set; }
        public decimal ExchangeRate { get; set; }

        public static MoneyInfoDto Create(MoneyInfo info)
        {
            return new MoneyInfoDto
            {
                Amount = info.Amount,
                CurrencyLabel = info.CurrencyLabel,
                DomesticCurrencyLabel = info.DomesticCurrencyLabel,
                ExchangeRate = info.ExchangeRate,
            };
        }

        public MoneyInfo ToMoneyInfo()
        {
            // The arguments are positional, so they must stay in the order amount, currency label,
            // domestic currency label, exchange rate to match the MoneyInfo constructor.
            return new MoneyInfo(
                Amount,
                CurrencyLabel,
                DomesticCurrencyLabel,
                ExchangeRate);
        }
    }
}
