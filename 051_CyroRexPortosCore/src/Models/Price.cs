using JetBrains.Annotations;
using CyroRex.Math;
using System;
using System.Globalization;
using System.Linq;

namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Represents immutable time invariant money amount in an explicitly defined currency.
    /// Usually used as <c>net</c> or <c>gross</c> amounts.
    /// </summary>
    public struct Price :
        IEquatable<Price>,
        IComparable<Price>,
        IFormattable
    {
        /// <summary>
        /// The default scale, i.e. 2.
        /// </summary>
        public const Int32 DefaultScale = 2;

        /// <summary>
        /// Initializes a new instance of the <see cref="Price" /> struct.
        /// </summary>
        /// <param name="money">The money instance.</param>
        public Price(Money money)
            : this(money.Amount, money.CurrencyLabel) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Price" /> struct.
        /// </summary>
        /// <param name="price">The <see cref="Price" /> instance.</param>
        public Price(Price price)
        {
            // Copies the fields as they are. The amount was already rounded when the source was
            // built, so nothing is rounded again here.
            Amount = price.Amount;
            CurrencyLabel = price.CurrencyLabel;
            HasCurrencyLabel = price.HasCurrencyLabel;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Price" /> struct.
        /// </summary>
        /// <param name="amount">The amount value.</param>
        /// <param name="currency">The currency label value.</param>
        public Price(
            Decimal amount,
            Currency currency)
            : this(amount, currency.ToString()) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Price" /> struct.
        /// </summary>
        /// <param name="amount">The amount value.</param>
        /// <param name="currencyLabel">The currency label value.</param>
        public Price(
            Decimal amount,
            String currencyLabel)
        {
            // Every amount is held at two decimal places, with midpoints rounded away from zero:
            // 2.345 becomes 2.35 and -2.345 becomes -2.35. All the operators below build their
            // result through this constructor, so every result is rounded the same way.
            Amount = amount.RoundTo(DefaultScale, MidpointRounding.AwayFromZero);
            CurrencyLabel = currencyLabel;
            // Null and empty labels both give false here, but the label is kept exactly as passed.
            // A price with a null label and one with an empty label therefore still count as
            // different currencies in equality and in the mismatch check.
            HasCurrencyLabel = !String.IsNullOrEmpty(currencyLabel);
        }

        /// <summary>
        /// Gets the amount value.
        /// </summary>
        [PublicAPI]
        public Decimal Amount { get; }

        /// <summary>
        /// Gets the <see cref="Currency" /> label value.
        /// </summary>
        /// <value>
        /// The currency label value.
        /// </value>
        /// <remarks>
        ///     Performs no validation of value. To test whether the currency label value is null,
        ///     use the HasCurrencyLabel property.
        /// </remarks>
        [PublicAPI]
        public String CurrencyLabel { get; }

        /// <summary>
        /// Gets a value indicating whether <see cref="Currency" /> label value has value.
        /// </summary>
        /// <value>
        /// <c>true</c> <c>if</c> the currency label value has value; otherwise, <c>false</c>.
        /// </value>
        [PublicAPI]
        public Boolean HasCurrencyLabel { get; }

        /// <summary>
        /// Indicates whether the current instance represents positive amount.
        /// </summary>
        [PublicAPI]
        public Boolean IsPositive
        {
            // Sign reads the rounded amount, so a price built from 0.004 is zero, not positive.
            get { return System.Math.Sign(Amount) == 1; }
        }

        /// <summary>
        /// Indicates whether the current instance represents negative amount.
        /// </summary>
        [PublicAPI]
        public Boolean IsNegative
        {
            get { return System.Math.Sign(Amount) == -1; }
        }

        /// <summary>
        /// Indicates whether the current instance represents zero amount.
        /// </summary>
        [PublicAPI]
        public Boolean IsZero
        {
            get { return System.Math.Sign(Amount) == 0; }
        }

        /// <summary>
        /// Determines whether the specified currency is equal to the current instance currency.
        /// </summary>
        /// <param name="currency">The currency.</param>
        /// <returns>
        ///     <c>true</c> <c>if</c> the specified currency is equal to the current instance.
        ///     currency; otherwise, <c>false</c>.
        /// </returns>
        [PublicAPI]
        public Boolean IsInCurrency(Currency currency)
        {
            return IsInCurrency(currency.ToString());
        }

        /// <summary>
        /// Determines whether the specified currency label is equal to the current instance currency label.
        /// </summary>
        /// <param name="currencyLabel">The currency label.</param>
        /// <returns>
        ///     <c>true</c> <c>if</c> the specified currency label is equal to the current instance
        ///     currency label; otherwise, <c>false</c>.
        /// </returns>
        [PublicAPI]
        public Boolean IsInCurrency(String currencyLabel)
        {
            // This binds to the private case-insensitive string overload below, so "eur" matches
            // "EUR". Two null labels also match.
            return Equals(CurrencyLabel, currencyLabel);
        }

        /// <summary>
        /// Creates an instance of <see cref="Price" /> struct with zero amount
        /// and specified currency.
        /// </summary>
        /// <param name="currency">The <see cref="Currency" />.</param>
        /// <returns>
        /// An instance of <see cref="Price" /> struct with zero amount and the specified
        /// currency.
        /// </returns>
        [PublicAPI]
        [Pure]
        public static Price CreateZero(Currency currency)
        {
            return new Price(0M, currency);
        }

        /// <summary>
        /// Creates an instance of <see cref="Price" /> struct with zero amount
        /// and specified currency.
        /// </summary>
        /// <param name="currencyLabel">The currency label.</param>
        /// <returns>
        /// An instance of <see cref="Price" /> struct with zero amount and the specified
        /// currency.
        /// </returns>
        [PublicAPI]
        [Pure]
        public static Price CreateZero(string currencyLabel)
        {
            return new Price(0M, currencyLabel);
        }

        /// <summary>
        /// Defines an implicit conversion of a <see cref="Money" /> instance to
        /// a <see cref="Price" /> instance.
        /// </summary>
        /// <param name="money">The money instance to convert.</param>
        /// <returns>A <see cref="Price" /> that represents the same value as money.</returns>
        public static implicit operator Price(Money money)
        {
            // The money amount is rounded to two places, so any finer digits of the money value
            // are dropped on conversion.
            return new Price(money.Amount, money.CurrencyLabel);
        }

        /// <summary>
        /// Defines an implicit conversion of a <see cref="Price" /> to a <see cref="Money" />
        /// instance.
        /// </summary>
        /// <param name="price">The <see cref="Price" /> instance to convert.</param>
        /// <returns>A <see cref="Money" /> instance that represents the same value as
        /// <paramref name="price" />.</returns>
        public static implicit operator Money(Price price)
        {
            return new Money(price.Amount, price.CurrencyLabel);
        }

        /// <summary>
        /// Performs the '-' unary operation.
        /// </summary>
        /// <param name="price">The <see cref="Price" /> to which operation will be
        /// applied.</param>
        /// <returns>The <see cref="Price" /> instance that is the negation of
        /// price amount.</returns>
        public static Price operator -(Price price)
        {
            // The amount is already rounded, so negating it loses nothing.
            return new Price(-price.Amount, price.CurrencyLabel);
        }

        /// <summary>
        /// Performs the '-' unary operation.
        /// </summary>
        /// <param name="price">The <see cref="Price" /> to which operation will be
        /// applied.</param>
        /// <returns>The <see cref="Price" /> instance that is the negation of
        /// price amount.</returns>
        [CanBeNull]
        public static Price? operator -(Price? price)
        {
            // A null operand stays null rather than becoming zero.
            return price == null
                ? (Price?)null
                : -price.Value;
        }

        /// <summary>Returns the result of performing the addition of two specified
        /// <see cref="Price" /> instances.</summary>
        /// <param name="first">The first <see cref="Price" /> to add.</param>
        /// <param name="second">The second <see cref="Price" /> to add.</param>
        /// <returns>The result of performing the addition of <paramref
        /// name="first" /> and <paramref name="second" />.</returns>
        /// <exception cref="System.InvalidOperationException">If the <see
        /// cref="CurrencyLabel" /> of the operand are not identical.</exception>
        public static Price operator +(Price first, Price second)
        {
            // The check runs before adding, so mixed currencies throw instead of producing a sum
            // under one label. Labels match case-insensitively and the result takes the first
            // operand's spelling, so "eur" plus "EUR" is labelled "eur".
            ThrowOnCurrencyMismatch(first.CurrencyLabel, second.CurrencyLabel);

            // Decimal addition throws OverflowException past Decimal.MaxValue instead of wrapping.
            var amount = first.Amount + second.Amount;

            return new Price(amount, first.CurrencyLabel);
        }

        /// <summary>
        /// Returns the result of performing the addition of two specified
        /// <see cref="Price" /> instances.
        /// </summary>
        /// <param name="first">The first <see cref="Price" />.</param>
        /// <param name="second">The second <see cref="Price" />.</param>
        /// <returns>
        /// The result of performing the addition of <paramref name="first" />
        /// and <paramref name="second" />.
        /// </returns>
        public static Price operator +(Price first, Price? second)
        {
            // A missing operand counts as absent, not as a zero price. No currency check runs and
            // the first operand comes back unchanged.
            return second.HasValue
                ? first + second.Value
                : first;
        }

        /// <summary>
        /// Returns the result of performing the addition of two specified
        /// <see cref="Price" /> instances.
        /// </summary>
        /// <param name="first">The first <see cref="Price" />.</param>
        /// <param name="second">The second <see cref="Price" />.</param>
        /// <returns>
        /// The result of performing the addition of <paramref name="first" />
        /// and <paramref name="second" />.
        /// </returns>
        public static Price operator +(Price? first, Price second)
        {
            return first.HasValue
                ? first.Value + second
                : second;
        }

        /// <summary>
        /// Returns the result of performing the addition of two specified
        /// <see cref="Price" /> instances.
        /// </summary>
        /// <param name="first">The first <see cref="Price" />.</param>
        /// <param name="second">The second <see cref="Price" />.</param>
        /// <returns>
        /// The result of performing the addition of <paramref name="first" />
        /// and <paramref name="second" />.
        /// </returns>
        public static Price? operator +(Price? first, Price? second)
        {
            // The currencies are checked only when both sides hold a value.
            if (first.HasValue && second.HasValue) {
                return first.Value + second.Value;
            }

            if (first.HasValue) {
                return first.Value;
            }

            if (second.HasValue) {
                return second.Value;
            }

            // Two nulls add to null, not to zero, because no currency is known for a zero result.
            return null;
        }

        /// <summary>Returns the result of performing the addition of specified <see
        /// cref="Price" /> and <see cref="Decimal" /> instances.</summary>
        /// <param name="price">The <see cref="Price" /> to add.</param>
        /// <param name="value">The <see cref="Decimal" /> to add.</param>
        /// <returns>The result of performing the addition.</returns>
        public static Price operator +(Price price, Decimal value)
        {
            // A bare decimal carries no currency and is taken to be in the price's currency. The
            // sum is rounded again, so 1.00 + 0.005 gives 1.01.
            var amount = price.Amount + value;

            return new Price(amount, price.CurrencyLabel);
        }

        /// <summary>Returns the result of performing the addition of specified <see
        /// cref="Decimal" /> and <see cref="Price" /> instances.</summary>
        /// <param name="value">The <see cref="Decimal" /> to add.</param>
        /// <param name="price">The <see cref="Price" /> to add.</param>
        /// <returns>The result of performing the addition.</returns>
        public static Price operator +(Decimal value, Price price)
        {
            return price + value;
        }

        /// <summary>Returns the result of performing the subtraction of specified <see
        /// cref="Price" /> and <see cref="Decimal" /> instances.</summary>
        /// <param name="first">The <see cref="Price" />.</param>
        /// <param name="second">The <see cref="Decimal" />.</param>
        /// <returns>The result of performing the subtraction.</returns>
        public static Price operator -(Price first, Decimal second)
        {
            // As with addition, there is no currency check and the result is rounded to two
            // places.
            var amount = first.Amount - second;

            return new Price(amount, first.CurrencyLabel);
        }

        /// <summary>Returns the result of performing the subtraction of specified <see
        /// cref="Decimal" /> and <see cref="Price" /> instances.</summary>
        /// <param name="first">The <see cref="Decimal" />.</param>
        /// <param name="second">The <see cref="Price" />.</param>
        /// <returns>The result of performing the subtraction.</returns>
        public static Price operator -(Decimal first, Price second)
        {
            // The result takes the label of the price operand, which is on the right here.
            var amount = first - second.Amount;

            return new Price(amount, second.CurrencyLabel);
        }

        /// <summary>Returns the result of performing the subtraction of specified <see
        /// cref="Price" /> instances.</summary>
        /// <param name="first">The <see cref="Price" />.</param>
        /// <param name="second">The <see cref="Price" />.</param>
        /// <returns>Result of performing the subtraction.</returns>
        /// <exception cref="System.InvalidOperationException">If the <see
        /// cref="CurrencyLabel" /> of the operand are not identical.</exception>
        public static Price operator -(Price first, Price second)
        {
            // This throws before subtracting when the labels differ, just as addition does.
            ThrowOnCurrencyMismatch(first.CurrencyLabel, second.CurrencyLabel);

            var amount = first.Amount - second.Amount;

            return new Price(amount, first.CurrencyLabel);
        }

        /// <summary>
        /// Returns the result of performing the subtraction of specified <see
        /// cref="Price" /> instances.
        /// </summary>
        /// <param name="first">The <see cref="Price" />.</param>
        /// <param name="second">The <see cref="Price" />.</param>
        /// <returns>Result of performing the subtraction.</returns>
        public static Price operator -(Price first, Price? second)
        {
            return second.HasValue
                ? first - second.Value
                : first;
        }

        /// <summary>Returns the result of performing the subtraction of specified <see
        /// cref="Price" /> instances.</summary>
        /// <param name="first">The <see cref="Price" />.</param>
        /// <param name="second">The <see cref="Price" />.</param>
        /// <returns>Result of performing the subtraction.</returns>
        public static Price operator -(Price? first, Price second)
        {
            return first.HasValue
                ? first.Value - second
                : -second;
        }

        /// <summary>
        /// Returns the result of performing the multiplication of a specified <see cref="Price" /> instance
        /// and a specified <see cref="Decimal" />.
        /// </summary>
        /// <param name="unitPriceAmount">The <see cref="Price" /> instance.</param>
        /// <param name="amount">The <see cref="Decimal" />.</param>
        /// <returns>The result of performing the multiplication.</returns>
        public static Price operator *(Price unitPriceAmount, decimal amount)
        {
            // The product is rounded to two places: 1.99 × 0.5 = 0.995 becomes 1.00.
            return new Price(unitPriceAmount.Amount * amount, unitPriceAmount.CurrencyLabel);
        }

        /// <summary>
        /// Returns the result of performing the multiplication of a specified <see cref="Price" /> instance
        /// and a specified <see cref="Decimal" />.
        /// </summary>
        /// <param name="amount">The <see cref="Decimal" />.</param>
        /// <param name="unitPriceAmount">The <see cref="Price" /> instance.</param>
        /// <returns>The result of performing the multiplication.</returns>
        public static Price operator *(decimal amount, Price unitPriceAmount)
        {
            return unitPriceAmount * amount;
        }

        /// <summary>Returns the result of performing the multiplication of a specified <see
        /// cref="Price" /> instance and a specified <see cref="Quantity" />.</summary>
        /// <param name="unitPriceAmount">The <see cref="Price" /> amount.</param>
        /// <param name="quantity">The <see cref="Quantity" />.</param>
        /// <returns>The result of performing the multiplication.</returns>
        public static Price operator *(Price unitPriceAmount, Quantity quantity)
        {
            // The full-precision product is rounded once at the end, so 0.33 × 3 gives 0.99.
            var amount = unitPriceAmount.Amount * quantity.Amount;

            return new Price(amount, unitPriceAmount.CurrencyLabel);
        }

        /// <summary>
        /// Returns the result of performing the multiplication of a specified <see cref="Quantity" />
        /// and a specified <see cref="Price" /> instance.
        /// </summary>
        /// <param name="quantity">The <see cref="Quantity" />.</param>
        /// <param name="unitPriceAmount">The <see cref="Price" /> amount.</param>
        /// <returns>The result of performing the multiplication.</returns>
        public static Price operator *(Quantity quantity, Price unitPriceAmount)
        {
            return unitPriceAmount * quantity;
        }

        /// <summary>Returns the result of performing the division of a specified <see
        /// cref="Price" /> instance and a specified <see cref="Quantity" />.</summary>
        /// <param name="unitPriceAmount">The unit <see cref="Price" /> amount.</param>
        /// <param name="quantity">The <see cref="Quantity" />.</param>
        /// <returns>The result of performing the division.</returns>
        public static Price operator /(Price unitPriceAmount, Quantity quantity)
        {
            // This shares the rounding and the zero-divisor behaviour of the decimal overload
            // below.
            return unitPriceAmount / quantity.Amount;
        }

        /// <summary>Returns the result of performing the division of a specified <see
        /// cref="Price" /> instance and a specified <see cref="Decimal" />.</summary>
        /// <param name="priceAmount">The <see cref="Price" /> instance.</param>
        /// <param name="amount">The <see cref="Decimal" />.</param>
        /// <returns>The result of performing the division.</returns>
        public static Price operator /(Price priceAmount, Decimal amount)
        {
            // A zero divisor throws DivideByZeroException. The quotient is rounded, so splitting
            // is not exact: 10.00 / 3 gives 3.33, and three of those sum to 9.99.
            var resultAmount = priceAmount.Amount / amount;

            return new Price(resultAmount, priceAmount.CurrencyLabel);
        }

        /// <summary>
        /// Returns a value that indicates whether a specified <see cref="Price" /> instance is
        /// greater than another specified <see cref="Price" /> instance.
        /// </summary>
        /// <param name="x">The first <see cref="Price" /> instance.</param>
        /// <param name="y">The second <see cref="Price" /> instance.</param>
        /// <returns>The result of comparing <paramref name="x" /> and <paramref name="y" />.</returns>
        /// <exception cref="System.InvalidOperationException">If the <paramref name="x" /> and
        /// <paramref name="y" />'s <see cref="CurrencyLabel" /> are not identical.</exception>
        public static bool operator >(Price x, Price y)
        {
            // Ordering across currencies has no meaning, so all four comparison operators throw on
            // a label mismatch instead of returning false.
            ThrowOnCurrencyMismatch(x.CurrencyLabel, y.CurrencyLabel);

            return x.Amount > y.Amount;
        }

        /// <summary>
        /// Returns a value that indicates whether a specified <see cref="Price" /> instance is
        /// less than another specified <see cref="Price" /> instance.
        /// </summary>
        /// <param name="x">The first <see cref="Price" /> instance.</param>
        /// <param name="y">The second <see cref="Price" /> instance.</param>
        /// <returns>The result of comparing <paramref name="x" /> and <paramref name="y" />.</returns>
        /// <exception cref="System.InvalidOperationException">If the <paramref name="x" /> and
        /// <paramref name="y" />'s <see cref="CurrencyLabel" /> are not identical.</exception>
        public static bool operator <(Price x, Price y)
        {
            ThrowOnCurrencyMismatch(x.CurrencyLabel, y.CurrencyLabel);

            return x.Amount < y.Amount;
        }

        /// <summary>
        /// Returns a value that indicates whether a specified <see cref="Price" /> instance is
        /// greater than or equal to another specified <see cref="Price" /> instance.
        /// </summary>
        /// <param name="x">The first <see cref="Price" /> instance.</param>
        /// <param name="y">The second <see cref="Price" /> instance.</param>
        /// <returns>The result of comparing <paramref name="x" /> and <paramref name="y" />.</returns>
        /// <exception cref="System.InvalidOperationException">If the <paramref name="x" /> and
        /// <paramref name="y" />'s <see cref="CurrencyLabel" /> are not identical.</exception>
        public static bool operator >=(Price x, Price y)
        {
            ThrowOnCurrencyMismatch(x.CurrencyLabel, y.CurrencyLabel);

            return x.Amount >= y.Amount;
        }

        /// <summary>
        /// Returns a value that indicates whether a specified <see cref="Price" /> instance is
        /// less than or equal to another specified <see cref="Price" /> instance.
        /// </summary>
        /// <param name="x">The first <see cref="Price" /> instance.</param>
        /// <param name="y">The second <see cref="Price" /> instance.</param>
        /// <returns>The result of comparing <paramref name="x" /> and <paramref name="y" />.</returns>
        /// <exception cref="System.InvalidOperationException">If the <paramref name="x" /> and
        /// <paramref name="y" />'s <see cref="CurrencyLabel" /> are not identical.</exception>
        public static bool operator <=(Price x, Price y)
        {
            ThrowOnCurrencyMismatch(x.CurrencyLabel, y.CurrencyLabel);

            return x.Amount <= y.Amount;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// <see cref="object.GetHashCode()" />
        /// is suitable for use in hashing algorithms and data structures like a hash
        /// table.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object" />.
        /// </returns>
        public override int GetHashCode()
        {
            // The unchecked block is needed for two things: the constant cast below, whose value
            // is outside the Int32 range, and the multiplications, which are meant to wrap.
            unchecked {
                const Int32 basis = (Int32)2166136261;
                const Int32 multiplier = 16777619;

                var hash = basis * multiplier;
                // Equal decimals of different scale, such as 1.0 and 1.00, hash alike, which
                // matches the numeric comparison in Equals.
                hash = (hash ^ Amount.GetHashCode()) * multiplier;

                // The label hashes case-insensitively to agree with the case-insensitive label
                // comparison in Equals. Every price with a null label hashes to 0 whatever its
                // amount, and this still agrees with Equals.
                return CurrencyLabel == null
                    ? 0
                    : hash ^ StringComparer.OrdinalIgnoreCase.GetHashCode(CurrencyLabel);
            }
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />,
        /// is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this
        /// instance.</param>
        /// <returns>
        ///     <c>true</c> if the specified <see cref="System.Object" /> is
        ///     equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override Boolean Equals(Object obj)
        {
            // Anything that is not a boxed Price, including null, is unequal. A boxed Price? that
            // holds a value unboxes as a Price.
            if (obj is Price price) {
                return Equals(price);
            }

            return false;
        }

        /// <summary>
        /// Indicates whether the current object is equal to another <see cref="Price"
        /// />.
        /// </summary>
        /// <param name="other">
        /// An <see cref="Price" /> object to compare with this object.
        /// </param>
        /// <returns>
        /// <c>true</c> if the current object is equal to the other parameter; otherwise,
        /// <c>false</c>.
        /// </returns>
        public bool Equals(Price other)
        {
            return Equals(this, other);
        }

        /// <summary>
        /// Indicates whether the two <see cref="Price" /> items are equal.
        /// </summary>
        /// <param name="x">The first <see cref="Price" /> object to compare.</param>
        /// <param name="y">The second <see cref="Price" /> object to compare.</param>
        /// <returns>
        /// <c>true</c> if x and y are equal; otherwise, <c>false</c>.
        /// </returns>
        public static bool Equals(Price x, Price y)
        {
            // Amounts compare numerically and labels compare case-insensitively through the
            // private string overload. So 5.00 "EUR" equals 5 "eur".
            return x.Amount == y.Amount
                && Equals(x.CurrencyLabel, y.CurrencyLabel);
        }

        /// <summary>
        /// Determines whether the specified <see cref="Price" />,
        /// is equal to this instance.
        /// </summary>
        /// <param name="x">The first <see cref="Price" /> object to compare.</param>
        /// <param name="y">The second <see cref="Price" /> object to compare.</param>
        /// <returns>
        /// <c>true</c> if x and y are equal; otherwise, <c>false</c>.
        /// </returns>
        public static bool operator ==(Price x, Price y)
        {
            return Equals(x, y);
        }

        /// <summary>
        /// Determines whether the specified <see cref="Price" />,
        /// is not equal to this instance.
        /// </summary>
        /// <param name="x">The first <see cref="Price" /> object to compare.</param>
        /// <param name="y">The second <see cref="Price" /> object to compare.</param>
        /// <returns>
        /// <c>true</c> if x and y are not equal; otherwise, <c>false</c>.
        /// </returns>
        public static bool operator !=(Price x, Price y)
        {
            return !Equals(x, y);
        }

        /// <summary>
        /// Compares the current instance with another <see cref="Price" />.
        /// </summary>
        /// <param name="other">The other <see cref="Price" />.</param>
        /// <returns>
        /// A signed number indicating the relative order of this instance and
        /// <paramref name="other" />.
        /// </returns>
        public int CompareTo(Price other)
        {
            // Equals simply returns false for different currencies, but ordering them throws.
            // Sorting a list that mixes currencies therefore fails.
            ThrowOnCurrencyMismatch(CurrencyLabel, other.CurrencyLabel);

            return Amount.CompareTo(other.Amount);
        }

        public Money ToMoney()
        {
            // This goes through the implicit conversion to Money.
            return this;
        }

        /// <summary>
        /// Returns the string representation of this instance.
        /// </summary>
        /// <returns>
        /// The string representation of this instance.
        /// </returns>
        public override String ToString()
        {
            // Formats with the current culture's separators.
            return ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Converts the value of the current <see cref="System.Decimal" /> object to
        /// its equivalent string representation using the specified culture-specific
        /// format information.
        /// </summary>
        /// <param name="formatProvider">
        /// An <see cref="T:System.IFormatProvider" />
        /// that supplies culture-specific formatting information.
        /// </param>
        /// <returns>
        /// A string containing the value of the current instance in the specified format.
        /// </returns>
        public String ToString(IFormatProvider formatProvider)
        {
            return ToString(null, formatProvider);
        }

        /// <summary>
        /// Converts the numeric value of this instance to its equivalent string representation
        /// using the specified format and culture-specific format information.
        /// </summary>
        /// <param name="format">
        /// A numeric format string.
        /// </param>
        /// <param name="formatProvider">
        /// An <see cref="T:System.IFormatProvider" />
        /// that supplies culture-specific formatting information.
        /// </param>
        /// <returns>
        /// A string containing the value of the current instance in the specified format.
        /// </returns>
        /// <exception cref="T:System.FormatException">
        /// <paramref name="format" /> is invalid.
        /// </exception>
        public String ToString(String format, IFormatProvider formatProvider)
        {
            // The format is a composite format string, with {0} for the amount and {1} for the
            // label, not a numeric format string. "{1} {0:N2}" puts the label first, while a bare
            // "N2" comes back as the literal text "N2".
            if (String.IsNullOrEmpty(format)) {
                // N2 uses group separators and two decimals. With the invariant culture, 1234.5 in
                // "EUR" prints as "1,234.50 EUR".
                format = "{0:N2} {1}";
            }

            var qFormatProvider = GetFormatProvider(this, formatProvider);

            return String.Format(qFormatProvider, format, Amount, CurrencyLabel);
        }

        private static IFormatProvider GetFormatProvider(
            Price price,
            IFormatProvider formatProvider)
        {
            // Culture number formats may be read-only, and setting a property on a read-only one
            // throws, so every branch works on a clone. The current culture is the fallback when
            // no provider is given.
            var result = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();

            if (formatProvider != null) {
                var cultureInfo = formatProvider as CultureInfo;

                if (cultureInfo != null) {
                    result = (NumberFormatInfo)cultureInfo.NumberFormat.Clone();
                }

                // A provider that is neither a CultureInfo nor a NumberFormatInfo is ignored, and
                // the current culture's format is used.
                var numberFormatInfo = formatProvider as NumberFormatInfo;

                if (numberFormatInfo != null) {
                    result = (NumberFormatInfo)numberFormatInfo.Clone();
                }
            }

            // These two settings only affect the "C" specifier. The default format uses N2 and
            // writes the label through {1}, so they show only in a caller format such as "{0:C}".
            result.CurrencyDecimalDigits = DefaultScale;
            result.CurrencySymbol = price.CurrencyLabel ?? String.Empty;

            return result;
        }

        [Obsolete("Please use CreateEuro instead.")]
        public static Price Euro(decimal amount)
        {
            // Forwards unchanged to CreateEuro.
            return CreateEuro(amount);
        }

        /// <summary>
        /// Creates <see cref="Price" /> struct with the specified amount and EUR currency.
        /// </summary>
        /// <param name="amount">The amount.</param>
        /// <returns>
        /// Instance of <see cref="Price" />.
        /// </returns>
        public static Price CreateEuro(decimal amount)
        {
            return new Price(amount, CyroRex.Math.Currency.EUR.ToString());
        }

        public static Boolean IsInCurrency(String currencyLabel, params Price[] prices)
        {
            // An empty or omitted list gives true, since All holds over no elements. A null array
            // throws ArgumentNullException.
            return prices.All(price => Equals(currencyLabel, price.CurrencyLabel));
        }

        public static void EnsureEqualCurrency(Price first, Price second)
        {
            ThrowOnCurrencyMismatch(first.CurrencyLabel, second.CurrencyLabel);
        }

        /// <summary>
        /// Inside this struct, calls to Equals with two strings bind to this overload rather than
        /// to object.Equals. This makes every label comparison in the type ordinal and
        /// case-insensitive.
        /// </summary>
        private static Boolean Equals(String firstCurrencyLabel, String secondCurrencyLabel)
        {
            return String.Equals(firstCurrencyLabel, secondCurrencyLabel,
                StringComparison.OrdinalIgnoreCase);
        }

        private static void ThrowOnCurrencyMismatch(
            String firstCurrencyLabel,
            String secondCurrencyLabel)
        {
            // Two null labels pass, but a null label and an empty label do not.
            if (!Equals(firstCurrencyLabel ,secondCurrencyLabel)) {
                throw new InvalidOperationException("Binary operation on Price instances" +
                                                    " with mismatched currency label could" +
                                                    " not be performed ('" + firstCurrencyLabel +
                                                    "' and '" + secondCurrencyLabel + "').");
            }
        }
    }
}
