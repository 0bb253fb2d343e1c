using JetBrains.Annotations;
using CyroRex.Math;
using System;
using System.Globalization;

namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Represents immutable time invariant money amount of a unit of quantity in an explicitly
    /// defined currency.
    /// </summary>
    public struct UnitPrice :
        IEquatable<UnitPrice>,
        IComparable<UnitPrice>,
        IFormattable
    {
        /// <summary>
        /// The default scale, i.e. 6.
        /// </summary>
        public const Byte DefaultScale = 6;

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitPrice" /> struct.
        /// </summary>
        /// <param name="money">The money instance.</param>
        public UnitPrice(Money money)
            : this(money.Amount, money.CurrencyLabel) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitPrice" /> struct.
        /// </summary>
        /// <param name="price">The <see cref="Price" /> struct.</param>
        public UnitPrice(Price price)
        {
            // A Price holds at most two decimals, so rounding to six changes nothing here. The
            // label and its flag are copied as they are.
            Amount = price.Amount.RoundTo(DefaultScale, MidpointRounding.AwayFromZero);
            CurrencyLabel = price.CurrencyLabel;
            HasCurrencyLabel = price.HasCurrencyLabel;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitPrice" /> struct.
        /// </summary>
        /// <param name="unitPrice">The <see cref="UnitPrice" /> instance.</param>
        public UnitPrice(UnitPrice unitPrice)
        {
            // Copies the fields unchanged, since the amount was already rounded to six places.
            Amount = unitPrice.Amount;
            CurrencyLabel = unitPrice.CurrencyLabel;
            HasCurrencyLabel = unitPrice.HasCurrencyLabel;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitPrice" /> struct.
        /// </summary>
        /// <param name="amount">The amount value.</param>
        /// <param name="currency">The currency label value.</param>
        public UnitPrice(
            Decimal amount,
            Currency currency)
            : this(amount, currency.ToString()) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitPrice" /> struct.
        /// </summary>
        /// <param name="amount">The amount value.</param>
        /// <param name="currencyLabel">The currency label value.</param>
        public UnitPrice(
            Decimal amount,
            String currencyLabel)
        {
            // Unit prices keep six decimal places, with midpoints rounded away from zero:
            // 0.1234565 becomes 0.123457. Every operator result below passes through here.
            Amount = amount.RoundTo(DefaultScale, MidpointRounding.AwayFromZero);
            CurrencyLabel = currencyLabel;
            // Null and empty both give false, while the label is kept as passed. Null and empty
            // labels therefore still differ in equality and in mismatch checks.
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
            // Sign reads the rounded amount, so 0.0000004 rounds to zero and is not positive.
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
            // This binds to the private case-insensitive string overload below. Two null labels
            // match.
            return Equals(CurrencyLabel, currencyLabel);
        }

        /// <summary>
        /// Creates an instance of <see cref="UnitPrice" /> struct with zero amount
        /// and specified currency.
        /// </summary>
        /// <param name="currency">The <see cref="Currency" />.</param>
        /// <returns>
        /// An instance of <see cref="UnitPrice" /> struct with zero amount and the specified
        /// currency.
        /// </returns>
        [PublicAPI]
        [Pure]
        public static UnitPrice CreateZero(Currency currency)
        {
            return new UnitPrice(0M, currency);
        }

        /// <summary>
        /// Creates an instance of <see cref="UnitPrice" /> struct with zero amount
        /// and specified currency.
        /// </summary>
        /// <param name="currencyLabel">The currency label.</param>
        /// <returns>
        /// An instance of <see cref="UnitPrice" /> struct with zero amount and the specified
        /// currency.
        /// </returns>
        [PublicAPI]
        [Pure]
        public static UnitPrice CreateZero(String currencyLabel)
        {
            return new UnitPrice(0M, currencyLabel);
        }

        /// <summary>
        /// Defines an implicit conversion of a <see cref="Money" /> instance to
        /// a <see cref="UnitPrice" /> instance.
        /// </summary>
        /// <param name="money">The money instance to convert.</param>
        /// <returns>A <see cref="UnitPrice" /> that represents the same value as money.</returns>
        public static implicit operator UnitPrice(Money money)
        {
            // Six places are kept from the money amount, whereas converting the same money to a
            // Price keeps only two.
            return new UnitPrice(money.Amount,
                money.CurrencyLabel);
        }

        /// <summary>
        /// Defines an implicit conversion of a <see cref="UnitPrice" /> to a <see cref="Money" />
        /// instance.
        /// </summary>
        /// <param name="unitPrice">The <see cref="UnitPrice" /> instance to convert.</param>
        /// <returns>A <see cref="Money" /> instance that represents the same value as
        /// <paramref name="unitPrice" />.</returns>
        public static implicit operator Money(UnitPrice unitPrice)
        {
            return new Money(unitPrice.Amount, unitPrice.CurrencyLabel);
        }

        /// <summary>
        /// Performs the '-' unary operation.
        /// </summary>
        /// <param name="price">The <see cref="UnitPrice" /> to which operation will be
        /// applied.</param>
        /// <returns>The <see cref="UnitPrice" /> instance that is the negation of
        /// price amount.</returns>
        public static UnitPrice operator -(UnitPrice price)
        {
            // Negating an amount already held at six places loses nothing.
            return new UnitPrice(-price.Amount, price.CurrencyLabel);
        }

        /// <summary>Returns the result of performing the addition of two specified
        /// <see cref="UnitPrice" /> instances.</summary>
        /// <param name="first">The first <see cref="UnitPrice" /> to add.</param>
        /// <param name="second">The second <see cref="UnitPrice" /> to add.</param>
        /// <returns>The result of performing the addition of
        /// <paramref name="first" /> and <paramref name="second" />.</returns>
        /// <exception cref="System.InvalidOperationException">If the <see
        /// cref="CurrencyLabel" /> of the operand are not identical.</exception>
        public static UnitPrice operator +(UnitPrice first, UnitPrice second)
        {
            // Mismatched labels throw before the amounts are combined. The result takes the first
            // operand's spelling of the label.
            ThrowOnCurrencyMismatch(first.CurrencyLabel, second.CurrencyLabel);

            var amount = first.Amount + second.Amount;

            return new UnitPrice(amount, first.CurrencyLabel);
        }

        /// <summary>
        /// Returns the result of performing the addition of two specified
        /// <see cref="UnitPrice" /> instances.
        /// </summary>
        /// <param name="first">The first <see cref="UnitPrice" />.</param>
        /// <param name="second">The second <see cref="UnitPrice" />.</param>
        /// <returns>
        /// The result of performing the addition of <paramref name="first" />
        /// and <paramref name="second" />.
        /// </returns>
        public static UnitPrice operator +(UnitPrice first, UnitPrice? second)
        {
            // A missing operand counts as absent, not as zero, and the currency check is skipped.
            return second.HasValue
                ? first + second.Value
                : first;
        }

        /// <summary>
        /// Returns the result of performing the addition of two specified
        /// <see cref="UnitPrice" /> instances.
        /// </summary>
        /// <param name="first">The first <see cref="UnitPrice" />.</param>
        /// <param name="second">The second <see cref="UnitPrice" />.</param>
        /// <returns>
        /// The result of performing the addition of <paramref name="first" />
        /// and <paramref name="second" />.
        /// </returns>
        public static UnitPrice operator +(UnitPrice? first, UnitPrice second)
        {
            return first.HasValue
                ? first.Value + second
                : second;
        }

        /// <summary>Returns the result of performing the subtraction of specified <see
        /// cref="UnitPrice" /> instances.</summary>
        /// <param name="first">The <see cref="UnitPrice" />.</param>
        /// <param name="second">The <see cref="UnitPrice" />.</param>
        /// <returns>Result of performing the subtraction.</returns>
        /// <exception cref="System.InvalidOperationException">If the <see
        /// cref="CurrencyLabel" /> of the operand are not identical.</exception>
        public static UnitPrice operator -(UnitPrice first, UnitPrice second)
        {
            // This throws on a label mismatch, just as addition does.
            ThrowOnCurrencyMismatch(first.CurrencyLabel, second.CurrencyLabel);

            var amount = first.Amount - second.Amount;

            return new UnitPrice(amount, first.CurrencyLabel);
        }

        /// <summary>
        /// Returns the result of performing the subtraction of specified <see
        /// cref="UnitPrice" /> instances.
        /// </summary>
        /// <param name="first">The <see cref="UnitPrice" />.</param>
        /// <param name="second">The <see cref="UnitPrice" />.</param>
        /// <returns>Result of performing the subtraction.</returns>
        public static UnitPrice operator -(UnitPrice first, UnitPrice? second)
        {
            return second.HasValue
                ? first - second.Value
                : first;
        }

        /// <summary>Returns the result of performing the subtraction of specified <see
        /// cref="UnitPrice" /> instances.</summary>
        /// <param name="first">The <see cref="UnitPrice" />.</param>
        /// <param name="second">The <see cref="UnitPrice" />.</param>
        /// <returns>Result of performing the subtraction.</returns>
        public static UnitPrice operator -(UnitPrice? first, UnitPrice second)
        {
            return first.HasValue
                ? first.Value - second
                : -second;
        }

        /// <summary>
        /// Returns the result of performing the multiplication of a specified <see cref="UnitPrice" /> instance
        /// and a specified <see cref="Decimal" />.
        /// </summary>
        /// <param name="unitPriceAmount">The <see cref="UnitPrice" /> instance.</param>
        /// <param name="amount">The <see cref="Decimal" />.</param>
        /// <returns>The result of performing the multiplication.</returns>
        public static UnitPrice operator *(UnitPrice unitPriceAmount, decimal amount)
        {
            // The product stays a UnitPrice at six places, not a two-place total: 0.123457 × 3 =
            // 0.370371. It is rounded to two places only when a Price is built from it.
            var priceAmount = unitPriceAmount.Amount * amount;

            return new UnitPrice(priceAmount, unitPriceAmount.CurrencyLabel);
        }

        /// <summary>
        /// Returns the result of performing the multiplication of a specified <see cref="UnitPrice" /> instance
        /// and a specified <see cref="Decimal" />.
        /// </summary>
        /// <param name="amount">The <see cref="Decimal" />.</param>
        /// <param name="unitPriceAmount">The <see cref="UnitPrice" /> instance.</param>
        /// <returns>The result of performing the multiplication.</returns>
        public static UnitPrice operator *(decimal amount, UnitPrice unitPriceAmount)
        {
            return unitPriceAmount * amount;
        }

        /// <summary>Returns the result of performing the multiplication of a specified <see
        /// cref="UnitPrice" /> instance and a specified <see cref="Quantity" />.</summary>
        /// <param name="unitPriceAmount">The <see cref="UnitPrice" /> amount.</param>
        /// <param name="quantity">The <see cref="Quantity" />.</param>
        /// <returns>The result of performing the multiplication.</returns>
        public static UnitPrice operator *(UnitPrice unitPriceAmount, Quantity quantity)
        {
            // The full-precision product is rounded once, to six places.
            var amount = unitPriceAmount.Amount * quantity.Amount;

            return new UnitPrice(amount, unitPriceAmount.CurrencyLabel);
        }

        /// <summary>
        /// Returns the result of performing the multiplication of a specified <see cref="Quantity" />
        /// and a specified <see cref="UnitPrice" /> instance.
        /// </summary>
        /// <param name="quantity">The <see cref="Quantity" />.</param>
        /// <param name="unitPriceAmount">The <see cref="UnitPrice" /> amount.</param>
        /// <returns>The result of performing the multiplication.</returns>
        public static UnitPrice operator *(Quantity quantity, UnitPrice unitPriceAmount)
        {
            return unitPriceAmount * quantity;
        }

        /// <summary>Returns the result of performing the division of a specified <see
        /// cref="UnitPrice" /> instance and a specified <see cref="Quantity" />.</summary>
        /// <param name="unitPriceAmount">The unit <see cref="UnitPrice" /> amount.</param>
        /// <param name="quantity">The <see cref="Quantity" />.</param>
        /// <returns>The result of performing the division.</returns>
        public static UnitPrice operator /(UnitPrice unitPriceAmount, Quantity quantity)
        {
            // This shares the decimal overload's rounding and its zero-divisor behaviour.
            return unitPriceAmount / quantity.Amount;
        }

        /// <summary>Returns the result of performing the division of a specified <see
        /// cref="UnitPrice" /> instance and a specified <see cref="Decimal" />.</summary>
        /// <param name="unitPriceAmount">The <see cref="UnitPrice" /> instance.</param>
        /// <param name="amount">The <see cref="Decimal" />.</param>
        /// <returns>The result of performing the division.</returns>
        public static UnitPrice operator /(UnitPrice unitPriceAmount, Decimal amount)
        {
            // A zero divisor throws DivideByZeroException. 1 / 3 gives 0.333333.
            var priceAmount = unitPriceAmount.Amount / amount;

            return new UnitPrice(priceAmount, unitPriceAmount.CurrencyLabel);
        }

        /// <summary>
        /// Returns a value that indicates whether a specified <see cref="UnitPrice" /> instance is
        /// greater than another specified <see cref="UnitPrice" /> instance.
        /// </summary>
        /// <param name="x">The first <see cref="UnitPrice" /> instance.</param>
        /// <param name="y">The second <see cref="UnitPrice" /> instance.</param>
        /// <returns>The result of comparing <paramref name="x" /> and <paramref name="y" />.</returns>
        /// <exception cref="System.InvalidOperationException">If the <paramref name="x" /> and
        /// <paramref name="y" />'s <see cref="CurrencyLabel" /> are not identical.</exception>
        public static bool operator >(UnitPrice x, UnitPrice y)
        {
            // All comparison operators throw on a label mismatch rather than returning false.
            ThrowOnCurrencyMismatch(x.CurrencyLabel, y.CurrencyLabel);

            return x.Amount > y.Amount;
        }

        /// <summary>
        /// Returns a value that indicates whether a specified <see cref="UnitPrice" /> instance is
        /// less than another specified <see cref="UnitPrice" /> instance.
        /// </summary>
        /// <param name="x">The first <see cref="UnitPrice" /> instance.</param>
        /// <param name="y">The second <see cref="UnitPrice" /> instance.</param>
        /// <returns>The result of comparing <paramref name="x" /> and <paramref name="y" />.</returns>
        /// <exception cref="System.InvalidOperationException">If the <paramref name="x" /> and
        /// <paramref name="y" />'s <see cref="CurrencyLabel" /> are not identical.</exception>
        public static bool operator <(UnitPrice x, UnitPrice y)
        {
            ThrowOnCurrencyMismatch(x.CurrencyLabel, y.CurrencyLabel);

            return x.Amount < y.Amount;
        }

        /// <summary>
        /// Returns a value that indicates whether a specified <see cref="UnitPrice" /> instance is
        /// greater than or equal to another specified <see cref="UnitPrice" /> instance.
        /// </summary>
        /// <param name="x">The first <see cref="UnitPrice" /> instance.</param>
        /// <param name="y">The second <see cref="UnitPrice" /> instance.</param>
        /// <returns>The result of comparing <paramref name="x" /> and <paramref name="y" />.</returns>
        /// <exception cref="System.InvalidOperationException">If the <paramref name="x" /> and
        /// <paramref name="y" />'s <see cref="CurrencyLabel" /> are not identical.</exception>
        public static bool operator >=(UnitPrice x, UnitPrice y)
        {
            ThrowOnCurrencyMismatch(x.CurrencyLabel, y.CurrencyLabel);

            return x.Amount >= y.Amount;
        }

        /// <summary>
        /// Returns a value that indicates whether a specified <see cref="UnitPrice" /> instance is
        /// less than or equal to another specified <see cref="UnitPrice" /> instance.
        /// </summary>
        /// <param name="x">The first <see cref="UnitPrice" /> instance.</param>
        /// <param name="y">The second <see cref="UnitPrice" /> instance.</param>
        /// <returns>The result of comparing <paramref name="x" /> and <paramref name="y" />.</returns>
        /// <exception cref="System.InvalidOperationException">If the <paramref name="x" /> and
        /// <paramref name="y" />'s <see cref="CurrencyLabel" /> are not identical.</exception>
        public static bool operator <=(UnitPrice x, UnitPrice y)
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
            // The unchecked block allows the out-of-range constant cast and lets the
            // multiplications wrap.
            unchecked {
                const Int32 basis = (Int32)2166136261;
                const Int32 multiplier = 16777619;

                var hash = basis * multiplier;
                // Equal amounts of different scale hash alike, which matches the numeric
                // comparison in Equals.
                hash = (hash ^ Amount.GetHashCode()) * multiplier;

                // Hashing the label case-insensitively keeps the hash consistent with Equals. All
                // unit prices with a null label hash to 0.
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
            // Any other object, including a boxed Price and null, is never equal.
            if (obj is UnitPrice unitPrice) {
                return Equals(unitPrice);
            }

            return false;
        }

        /// <summary>
        /// Indicates whether the current object is equal to another <see cref="UnitPrice"
        /// />.
        /// </summary>
        /// <param name="other">
        /// An <see cref="UnitPrice" /> object to compare with this object.
        /// </param>
        /// <returns>
        /// <c>true</c> if the current object is equal to the other parameter; otherwise,
        /// <c>false</c>.
        /// </returns>
        public bool Equals(UnitPrice other)
        {
            return Equals(this, other);
        }

        /// <summary>
        /// Indicates whether the two <see cref="UnitPrice" /> items are equal.
        /// </summary>
        /// <param name="x">The first <see cref="UnitPrice" /> object to compare.</param>
        /// <param name="y">The second <see cref="UnitPrice" /> object to compare.</param>
        /// <returns>
        /// <c>true</c> if x and y are equal; otherwise, <c>false</c>.
        /// </returns>
        public static bool Equals(UnitPrice x, UnitPrice y)
        {
            // Amounts compare numerically and labels compare case-insensitively.
            return x.Amount == y.Amount
                && Equals(x.CurrencyLabel, y.CurrencyLabel);
        }

        /// <summary>
        /// Determines whether the specified <see cref="UnitPrice" />,
        /// is equal to this instance.
        /// </summary>
        /// <param name="x">The first <see cref="UnitPrice" /> object to compare.</param>
        /// <param name="y">The second <see cref="UnitPrice" /> object to compare.</param>
        /// <returns>
        /// <c>true</c> if x and y are equal; otherwise, <c>false</c>.
        /// </returns>
        public static bool operator ==(UnitPrice x, UnitPrice y)
        {
            return Equals(x, y);
        }

        /// <summary>
        /// Determines whether the specified <see cref="UnitPrice" />,
        /// is not equal to this instance.
        /// </summary>
        /// <param name="x">The first <see cref="UnitPrice" /> object to compare.</param>
        /// <param name="y">The second <see cref="UnitPrice" /> object to compare.</param>
        /// <returns>
        /// <c>true</c> if x and y are not equal; otherwise, <c>false</c>.
        /// </returns>
        public static bool operator !=(UnitPrice x, UnitPrice y)
        {
            return !Equals(x, y);
        }

        /// <summary>
        /// Compares the current instance with another <see cref="UnitPrice" />.
        /// </summary>
        /// <param name="other">The other <see cref="UnitPrice" />.</param>
        /// <returns>
        /// A signed number indicating the relative order of this instance and
        /// <paramref name="other" />.
        /// </returns>
        public int CompareTo(UnitPrice other)
        {
            // Sorting unit prices in mixed currencies throws.
            ThrowOnCurrencyMismatch(CurrencyLabel, other.CurrencyLabel);

            return Amount.CompareTo(other.Amount);
        }

        public Money ToMoney()
        {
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
            if (String.IsNullOrEmpty(format)) {
                // This is a composite format with {0} for the amount and {1} for the label.
                // "0.00####" shows at least two and at most six decimals, with no group
                // separators: 1.5 prints as "1.50" and 0.123457 as "0.123457".
                format = "{0:0.00####} {1}";
            }

            var qFormatProvider = GetFormatProvider(this, formatProvider);

            return String.Format(qFormatProvider, format, Amount, CurrencyLabel);
        }

        private static IFormatProvider GetFormatProvider(
            UnitPrice price,
            IFormatProvider formatProvider)
        {
            // Culture formats may be read-only, so the clone is what gets modified. The current
            // culture is the fallback.
            var result = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();

            if (formatProvider != null) {
                var cultureInfo = formatProvider as CultureInfo;

                if (cultureInfo != null) {
                    result = (NumberFormatInfo)cultureInfo.NumberFormat.Clone();
                }

                // A provider of any other type is ignored.
                var numberFormatInfo = formatProvider as NumberFormatInfo;

                if (numberFormatInfo != null) {
                    result = (NumberFormatInfo)numberFormatInfo.Clone();
                }
            }

            // Six digits matter only for the "C" specifier in a caller-supplied format, because
            // the default format does not use it.
            result.CurrencyDecimalDigits = DefaultScale;
            result.CurrencySymbol = price.CurrencyLabel ?? String.Empty;

            return result;
        }

        [Obsolete("Please use CreateEuro instead.")]
        public static UnitPrice Euro(decimal amount)
        {
            // Forwards unchanged to CreateEuro.
            return CreateEuro(amount);
        }

        /// <summary>
        /// Creates <see cref="UnitPrice" /> struct with the specified amount and EUR currency.
        /// </summary>
        /// <param name="amount">The amount.</param>
        /// <returns>
        /// Instance of <see cref="UnitPrice" />.
        /// </returns>
        public static UnitPrice CreateEuro(decimal amount)
        {
            return new UnitPrice(amount, CyroRex.Math.Currency.EUR.ToString());
        }

        /// <summary>
        /// Label comparisons in this struct bind here instead of to object.Equals, so they are
        /// ordinal and case-insensitive.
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
            // Two nulls pass, but a null label against an empty one throws.
            if (!Equals(firstCurrencyLabel, secondCurrencyLabel)) {
                throw new InvalidOperationException("Binary operation on UnitPrice instances" +
                                                    " with mismatched currency label could not" +
                                                    " be performed ('" + firstCurrencyLabel +
                                                    "' and '" + secondCurrencyLabel + "').");
            }
        }
    }
}
