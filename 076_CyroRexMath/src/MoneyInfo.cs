using CyroRex.Math.Helpers;
using System;
using System.Globalization;

namespace CyroRex.Math
{
    public struct MoneyInfo : IEquatable<MoneyInfo>
    {
        /// <summary>
        /// Copies all six stored fields, including the Has flags, rather than recomputing them.
        /// </summary>
        public MoneyInfo(MoneyInfo money)
        {
            this.Amount = money.Amount;
            this.CurrencyLabel = money.CurrencyLabel;
            this.DomesticCurrencyLabel = money.DomesticCurrencyLabel;
            this.ExchangeRate = money.ExchangeRate;
            this.HasCurrencyLabel = money.HasCurrencyLabel;
            this.HasDomesticCurrencyLabel = money.HasDomesticCurrencyLabel;
        }

        public MoneyInfo(Money money)
        {
            this.Amount = money.Amount;
            this.CurrencyLabel = money.CurrencyLabel;
            this.DomesticCurrencyLabel = money.CurrencyLabel;
            this.ExchangeRate = 1m;
            this.HasCurrencyLabel = money.HasCurrencyLabel;
            this.HasDomesticCurrencyLabel = money.HasCurrencyLabel;
        }

        /// <summary>
        /// Creates money info instance with domestic currency.
        /// Exchange rate is one.
        /// </summary>
        public MoneyInfo(decimal amount)
            : this(amount, CurrencyHelper.GetDomesticCurrency())
        {
        }

        public MoneyInfo(decimal amount, string currencyLabel)
            : this(amount, currencyLabel, currencyLabel, 1m)
        {
        }

        public MoneyInfo(decimal amount, Currency currency)
            : this(amount, currency.ToString(), currency.ToString(), 1m)
        {
        }

        public MoneyInfo(decimal amount, Currency currency,
                         Currency domesticCurrency, decimal exchangeRate)
            : this(amount, currency.ToString(), domesticCurrency.ToString(), exchangeRate)
        {
        }

        /// <summary>
        /// All other label-based constructors end here; the Has flags are derived from the labels,
        /// so null and empty both count as missing.
        /// </summary>
        public MoneyInfo(decimal amount, string currencyLabel,
                         string domesticCurrencyLabel, decimal exchangeRate)
        {
            this.Amount = amount;
            this.CurrencyLabel = currencyLabel;
            this.DomesticCurrencyLabel = domesticCurrencyLabel;
            this.ExchangeRate = exchangeRate;
            this.HasCurrencyLabel = !string.IsNullOrEmpty(currencyLabel);
            this.HasDomesticCurrencyLabel = !string.IsNullOrEmpty(domesticCurrencyLabel);
        }

        public string CurrencyLabel { get; }
        public bool HasCurrencyLabel { get; }

        public string DomesticCurrencyLabel { get; }
        public bool HasDomesticCurrencyLabel { get; }

        public decimal ExchangeRate { get; }

        public decimal Amount { get; }

        /// <summary>
        /// Example: an amount of 110 with label USD, domestic label EUR and rate 1.1 gives 100 with
        /// EUR as both labels and rate one. The zero-rate test comes first so the division below
        /// cannot divide by zero.
        /// </summary>
        public MoneyInfo ToDomestic()
        {
            if (this.ExchangeRate == decimal.Zero)
            {
                throw new InvalidOperationException(
                    "Unable to convert money info to domestic currency, " +
                    "if exchange rate is equal to zero.");
            }
            if (string.IsNullOrEmpty(this.DomesticCurrencyLabel))
            {
                throw new InvalidOperationException(
                    "Unable to convert money info to domestic currency, " +
                    "if domestic currency label is not provided.");
            }
            if (string.IsNullOrEmpty(this.CurrencyLabel))
            {
                throw new InvalidOperationException(
                    "Unable to convert money info to domestic currency, " +
                    "if currency label is not provided.");
            }
            // A value already in the domestic currency must keep its amount when converted.
            if (string.Equals(this.CurrencyLabel, this.DomesticCurrencyLabel) && this.ExchangeRate != decimal.One)
            {
                throw new InvalidOperationException(
                    "Invalid object state: if currency is equal to domestic currency, exchange rate should be equal to one.");
            }

            var amount = this.Amount / this.ExchangeRate;

            // The two-argument constructor sets both labels to the domestic one and the rate to
            // one, so converting the result again returns it unchanged.
            return new MoneyInfo(amount, this.DomesticCurrencyLabel);
        }

        public Money ToDomesticMoney()
        {
            var moneyInfo = this.ToDomestic();

            // The result's domestic label equals its currency label, so either one would give the
            // same Money.
            return new Money(moneyInfo.Amount, moneyInfo.DomesticCurrencyLabel);
        }

        public static MoneyInfo Euro(decimal amount)
        {
            return new MoneyInfo(amount, Currency.EUR);
        }

        public static MoneyInfo operator -(MoneyInfo m)
        {
            return new MoneyInfo(-m.Amount, m.CurrencyLabel, m.DomesticCurrencyLabel, m.ExchangeRate);
        }
        /// <summary>
        /// Both values must agree on currency, domestic currency and rate, and no conversion is
        /// attempted. Example: 10 USD plus 5 USD, both with domestic EUR at rate 1.1, gives 15 USD
        /// with the same domestic label and rate.
        /// </summary>
        public static MoneyInfo operator +(MoneyInfo m1, MoneyInfo m2)
        {
            if (!m1.HasCurrencyLabel || !m2.HasCurrencyLabel)
            {
                throw new InvalidOperationException(
                    "Unable to perform addition operation on unknown currencies");
            }

            // Only the currency labels must be present; two values with the same missing domestic
            // label pass this check.
            if (m1.DomesticCurrencyLabel != m2.DomesticCurrencyLabel)
            {
                throw new InvalidOperationException(
                    "Unable to perform addition operation on different domestic currencies");
            }

            if (m1.CurrencyLabel != m2.CurrencyLabel)
            {
                throw new InvalidOperationException(
                    "Unable to perform addition operation on different currencies");
            }

            if (m1.ExchangeRate != m2.ExchangeRate)
            {
                throw new InvalidOperationException(
                    "Unable to perform addition operation on different exchange rates");
            }

            var amount = m1.Amount + m2.Amount;
            return new MoneyInfo(amount, m1.CurrencyLabel, m1.DomesticCurrencyLabel, m1.ExchangeRate);
        }

        public static bool operator ==(MoneyInfo m1, MoneyInfo m2)
        {
            return m1.Equals(m2);
        }
        public static bool operator !=(MoneyInfo m1, MoneyInfo m2)
        {
            return !(m1 == m2);
        }
        public static explicit operator Money(MoneyInfo moneyInfo)
        {
            return moneyInfo.ToDomesticMoney();
        }
        public override bool Equals(object? obj)
        {
            if (obj is MoneyInfo other)
            {
                return this.Equals(other);
            }

            return false;
        }

        public bool Equals(MoneyInfo money)
        {
            // All six fields must match, so the same amount at a different rate or with a
            // different domestic label is unequal.
            return this.Amount == money.Amount &&
                   this.HasCurrencyLabel == money.HasCurrencyLabel &&
                   string.Equals(this.CurrencyLabel, money.CurrencyLabel) &&
                   this.HasDomesticCurrencyLabel == money.HasDomesticCurrencyLabel &&
                   string.Equals(this.DomesticCurrencyLabel, money.DomesticCurrencyLabel) &&
                   this.ExchangeRate == money.ExchangeRate;
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Amount, CurrencyLabel, HasCurrencyLabel,
                                    DomesticCurrencyLabel, HasDomesticCurrencyLabel,
                                    ExchangeRate);
        }

        public Money ToMoney()
        {
            return (Money)this;
        }
        public override string ToString()
        {
            return ToString(CultureInfo.CurrentCulture);
        }

        public string ToString(IFormatProvider formatProvider)
        {
            return ToString(null, formatProvider);

        }

        /// <summary>
        /// Same default layout as Money: the amount, then the label.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (string.IsNullOrEmpty(format))
            {
                format = "{0} {1}";
            }

            var formatProviderParsed = GetFormatProvider(this, formatProvider);

            // Without a currency label the format string is ignored and only the amount is
            // printed, using the caller's provider.
            if (!this.HasCurrencyLabel)
            {
                return this.Amount.ToString(formatProvider);
            }

            return string.Format(formatProviderParsed,
                                 format,
                                 this.Amount,
                                 this.CurrencyLabel);
        }

        /// <summary>
        /// Same copy-and-override logic as in Money; the domestic label and the rate never affect
        /// formatting.
        /// </summary>
        private static IFormatProvider GetFormatProvider(MoneyInfo money, IFormatProvider formatProvider)
        {
            NumberFormatInfo nfi = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();

            if (formatProvider is CultureInfo ci)
            {
                nfi = (NumberFormatInfo)ci.NumberFormat.Clone();
            }

            if (formatProvider is NumberFormatInfo numberFormat)
            {
                nfi = (NumberFormatInfo)numberFormat.Clone();
            }

            nfi.CurrencyDecimalDigits = 99;

            if (money.HasCurrencyLabel)
            {
                nfi.CurrencySymbol = money.CurrencyLabel;
            }

            return nfi;
        }

        /// <summary>
        /// Equivalent to the explicit conversion from Money.
        /// </summary>
        public static MoneyInfo Create(Money money)
        {
            return new MoneyInfo(money);
        }
    }
}
