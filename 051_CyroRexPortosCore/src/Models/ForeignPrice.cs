using System;
using CyroRex.Math;

namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// A price in some currency with the domestic currency and the exchange rate between them (units of this
    /// currency per one domestic unit), the <see cref="Price"/> form of <see cref="MoneyInfo"/>.
    /// </summary>
    public struct ForeignPrice : IEquatable<ForeignPrice>
    {
        /// <summary>
        /// The price is taken as already domestic: both labels match and the rate is one.
        /// </summary>
        public ForeignPrice(Price price)
            : this(price.Amount, price.CurrencyLabel, price.CurrencyLabel, 1m) { }

        public ForeignPrice(Decimal amount, String currencyLabel, String domesticCurrencyLabel, Decimal exchangeRate)
        {
            Amount = amount;
            CurrencyLabel = currencyLabel;
            DomesticCurrencyLabel = domesticCurrencyLabel;
            ExchangeRate = exchangeRate;
        }

        public Decimal Amount { get; }

        public String CurrencyLabel { get; }

        public String DomesticCurrencyLabel { get; }

        public Decimal ExchangeRate { get; }

        /// <summary>
        /// The amount in the domestic currency (amount divided by the exchange rate).
        /// </summary>
        public Price ToDomesticPrice()
        {
            return new Price(((MoneyInfo)this).ToDomesticMoney());
        }

        public static implicit operator MoneyInfo(ForeignPrice price)
        {
            return new MoneyInfo(price.Amount, price.CurrencyLabel, price.DomesticCurrencyLabel, price.ExchangeRate);
        }

        public static implicit operator ForeignPrice(MoneyInfo money)
        {
            return new ForeignPrice(money.Amount, money.CurrencyLabel, money.DomesticCurrencyLabel, money.ExchangeRate);
        }

        public static ForeignPrice operator -(ForeignPrice price)
        {
            return new ForeignPrice(-price.Amount, price.CurrencyLabel, price.DomesticCurrencyLabel, price.ExchangeRate);
        }

        public override Boolean Equals(Object obj)
        {
            return obj is ForeignPrice price && Equals(price);
        }

        public Boolean Equals(ForeignPrice other)
        {
            return Amount == other.Amount
                && String.Equals(CurrencyLabel, other.CurrencyLabel)
                && String.Equals(DomesticCurrencyLabel, other.DomesticCurrencyLabel)
                && ExchangeRate == other.ExchangeRate;
        }

        public static Boolean operator ==(ForeignPrice x, ForeignPrice y)
        {
            return x.Equals(y);
        }

        public static Boolean operator !=(ForeignPrice x, ForeignPrice y)
        {
            return !x.Equals(y);
        }

        public override Int32 GetHashCode()
        {
            return HashCode.Combine(Amount, CurrencyLabel, DomesticCurrencyLabel, ExchangeRate);
        }

        public override String ToString()
        {
            return ((MoneyInfo)this).ToString();
        }
    }
}
