/*
 * Represents an immutable decimal amount tagged with a currency label string, where a null or
 * empty label means no currency. Arithmetic between two Money values, and the ordering operators,
 * first require identical labels and throw otherwise. Arithmetic with a plain decimal or a
 * Quantity keeps the left operand's label without any check. Equality, hashing and formatting use
 * the amount and the label. An explicit conversion turns the value into a MoneyInfo whose own and
 * domestic currency are both this label, at rate one.
 */
using CyroRex.Math.Helpers;
using System;
using System.Globalization;

namespace CyroRex.Math
{
    public struct Money
        : IComparable<Money>,
          IEquatable<Money>,
          IFormattable
    {
        /// <summary>
        /// Created once, with amount zero and the label produced from Currency.EUR.
        /// </summary>
        public static Money ZeroEuro { get; } = Money.Euro(decimal.Zero);

        public decimal Amount { get; }

        public string CurrencyLabel { get; }
        /// <summary>
        /// Set from the label in the constructor, so null and empty labels both read as no
        /// currency.
        /// </summary>
        public bool HasCurrencyLabel { get; }

        /// <summary>
        /// Creates money instance with domestic currency.
        /// </summary>
        public Money(decimal amount)
            : this(amount, CurrencyHelper.GetDomesticCurrency())
        {
        }

        public Money(Currency currency)
            : this(decimal.Zero, currency)
        {
        }

        public Money(string currencyLabel)
            : this(decimal.Zero, currencyLabel)
        {
        }

        /// <summary>
        /// The label is whatever Currency.ToString returns, which is the same text
        /// IsInCurrency(Currency) compares against.
        /// </summary>
        public Money(decimal amount, Currency currency)
            : this(amount, currency.ToString())
        {
        }

        public Money(decimal amount, string currencyLabel)
        {
            this.Amount = amount;
            this.CurrencyLabel = currencyLabel;
            this.HasCurrencyLabel = !string.IsNullOrEmpty(currencyLabel);
        }

        public bool IsInCurrency(Currency currency)
        {
            return this.IsInCurrency(currency.ToString());
        }

        public bool IsInCurrency(string currencyLabel)
        {
            // object.Equals is ordinal and treats two nulls as equal, so a Money with a null label
            // matches a null argument but not an empty one.
            return object.Equals(this.CurrencyLabel, currencyLabel);
        }

        public static Money CreateZero(string currencyLabel)
        {
            return new Money(decimal.Zero, currencyLabel);
        }
        public static Money Create(string currencyLabel) => CreateZero(currencyLabel);
        public static Money Euro(decimal amount)
        {
            return new Money(amount, Currency.EUR);
        }

        public static Money operator -(Money m)
        {
            return new Money(-m.Amount, m.CurrencyLabel);
        }
        public static Money operator +(Money m1, Money m2)
        {
            // Adding 5 EUR and 3 EUR gives 8 EUR; adding 5 EUR and 3 USD throws, and so does
            // mixing a null label with an empty one.
            ThrowOnCurrencyLabelMismatch(m1, m2);

            return new Money(m1.Amount + m2.Amount, m1.CurrencyLabel);
        }
        /// <summary>
        /// No label check: the decimal is taken as being in this Money's currency.
        /// </summary>
        public static Money operator +(Money m, decimal d)
        {
            return new Money(m.Amount + d, m.CurrencyLabel);
        }
        public static Money operator -(Money m1, Money m2)
        {
            ThrowOnCurrencyLabelMismatch(m1, m2);

            return new Money(m1.Amount - m2.Amount, m1.CurrencyLabel);
        }
        public static Money operator -(Money m, decimal d)
        {
            return new Money(m.Amount - d, m.CurrencyLabel);
        }
        public static Money operator *(Money m, decimal d)
        {
            return new Money(m.Amount * d, m.CurrencyLabel);
        }
        public static Money operator *(decimal d, Money m)
        {
            return m * d;
        }
        /// <summary>
        /// Only q.Amount enters the product; the result keeps this Money's label.
        /// </summary>
        public static Money operator *(Money m, Quantity q)
        {
            return new Money(m.Amount * q.Amount, m.CurrencyLabel);
        }
        public static Money operator *(Quantity q, Money m)
        {
            return m * q;
        }
        public static Money operator /(Money m, decimal d)
        {
            if (d == decimal.Zero)
            {
                throw new DivideByZeroException();
            }

            return new Money(m.Amount / d, m.CurrencyLabel);
        }
        /// <summary>
        /// The ordering operators throw on a label mismatch instead of returning false, unlike ==
        /// and != below.
        /// </summary>
        public static bool operator >=(Money m1, Money m2)
        {
            ThrowOnCurrencyLabelMismatch(m1, m2);

            return m1.Amount >= m2.Amount;
        }
        public static bool operator <=(Money m1, Money m2)
        {
            ThrowOnCurrencyLabelMismatch(m1, m2);

            return m1.Amount <= m2.Amount;
        }
        public static bool operator >(Money m1, Money m2)
        {
            ThrowOnCurrencyLabelMismatch(m1, m2);

            return m1.Amount > m2.Amount;
        }
        public static bool operator < (Money m1, Money m2)
        {
            ThrowOnCurrencyLabelMismatch(m1, m2);

            return m1.Amount < m2.Amount;
        }
        /// <summary>
        /// Never throws: values with different labels are simply unequal.
        /// </summary>
        public static bool operator ==(Money m1, Money m2)
        {
            return m1.Equals(m2);
        }
        public static bool operator !=(Money m1, Money m2)
        {
            return !(m1 == m2);
        }
        public static explicit operator MoneyInfo(Money money)
        {
            return new MoneyInfo(money);
        }
        public override bool Equals(object? obj)
        {
            if (obj is Money other)
            {
                return this.Equals(other);
            }

            return false;
        }

        public bool Equals(Money money)
        {
            // Amounts compare by decimal value, so 1.0m and 1.00m count as equal.
            return this.Amount == money.Amount &&
                   this.HasCurrencyLabel == money.HasCurrencyLabel &&
                   string.Equals(this.CurrencyLabel, money.CurrencyLabel);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(this.Amount, this.CurrencyLabel, this.HasCurrencyLabel);
        }

        /// <summary>
        /// Returns a boxed copy of this struct as object.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// When the labels differ, == is false and then &gt; throws, so sorting values with mixed
        /// currencies fails. Example: 5 EUR against 3 EUR returns 1, and 3 EUR against 5 EUR
        /// returns -1.
        /// </summary>
        public int CompareTo(Money other)
        {
            if (this == other)
            {
                return 0;
            }
            else if (this > other)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }

        public MoneyInfo ToMoneyInfo()
        {
            return (MoneyInfo)this;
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
        /// The default format puts the amount first and the label second, so 12.5 with label EUR
        /// under the invariant culture prints as 12.5 EUR; a custom format receives the amount as
        /// {0} and the label as {1}.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (string.IsNullOrEmpty(format))
            {
                format = "{0} {1}";
            }

            var formatProviderParsed = GetFormatProvider(this, formatProvider);

            return string.Format(formatProviderParsed,
                                 format,
                                 this.Amount,
                                 this.CurrencyLabel);
        }

        /// <summary>
        /// Works on a copy because culture number formats can be read-only and would throw when
        /// modified. A CultureInfo or NumberFormatInfo argument replaces the current culture's
        /// settings, and anything else, including null, falls back to the current culture. The
        /// currency symbol and digits set here only show when the format uses the C specifier, such
        /// as {0:C}.
        /// </summary>
        private static IFormatProvider GetFormatProvider(Money money, IFormatProvider formatProvider)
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

            // 99 is the largest value NumberFormatInfo accepts for this property.
            nfi.CurrencyDecimalDigits = 99;

            if (money.HasCurrencyLabel)
            {
                nfi.CurrencySymbol = money.CurrencyLabel;
            }

            return nfi;
        }

        private static void ThrowOnCurrencyLabelMismatch(Money first, Money second)
        {
            // Ordinal comparison, so labels that differ only in case count as a mismatch.
            if (!string.Equals(first.CurrencyLabel, second.CurrencyLabel))
            {
                throw new InvalidOperationException("Currency label mismatch.");
            }
        }
    }
}
