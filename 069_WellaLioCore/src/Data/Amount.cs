/*
 * Wraps a decimal money value limited to plus or minus ten million with at most two decimal
 * places, and checks it on every construction, including the implicit conversion from decimal.
 * Multiplying by a Quantity rounds the product back to two places and passes through the same
 * check. Equality, ordering and hashing all defer to the underlying decimal.
 */
namespace WellaLio.Core.Data
{
    using System;
    using System.Globalization;
    using Adapters;

    public struct Amount : IEquatable<Amount>, IComparable<Amount>, IFormattable
    {
        public const int MinValue = -10_000_000;
        public const int MaxValue = +10_000_000;
        public const int Scale = 2;

        public Amount(Amount amount) : this(amount.amount) { }
        public Amount(decimal value)
        {
            // Out-of-range or over-precise input throws and is not rounded; for example 0.125
            // fails because its scale of 3 exceeds Scale.
            if (!IsValid(value)) throw new ArgumentOutOfRangeException(nameof(value));

            // The stored decimal is whatever DecimalDigits.WithScale returns for Scale, so every
            // instance passes through this helper.
            amount = DecimalDigits.WithScale(value, Scale);
        }

        private readonly decimal amount;

        public bool IsPositive => Math.Sign(amount) == +1;
        public bool IsNegative => Math.Sign(amount) == -1;
        public bool IsZero => Math.Sign(amount) == 0;

        /// <summary>
        /// Both bounds are inclusive, so exactly 10,000,000 and -10,000,000 are accepted.
        /// </summary>
        public static bool IsValid(decimal value) => value >= MinValue && value <= MaxValue && DecimalDigits.GetScale(value) <= Scale;

        public static implicit operator Amount(decimal value) => new Amount(value);
        /// <summary>
        /// Rounds half away from zero: 1.25 times 0.5 gives 0.625, which becomes 0.63. The cast
        /// then runs the constructor, so a product beyond the range throws.
        /// </summary>
        public static Amount operator *(Amount amount, Quantity quantity) => (Amount)Math.Round(amount.amount * quantity.Amount, Scale, MidpointRounding.AwayFromZero);
        public static Amount operator *(Quantity quantity, Amount amount) => amount * quantity;
        public static bool operator >(Amount x, Amount y) => x.amount > y.amount;
        public static bool operator <(Amount x, Amount y) => x.amount < y.amount;
        public static bool operator >=(Amount x, Amount y) => x.amount >= y.amount;
        public static bool operator <=(Amount x, Amount y) => x.amount <= y.amount;
        public static implicit operator decimal(Amount amount) => amount.amount;

        public override int GetHashCode() => amount.GetHashCode();

        public override bool Equals(object obj) => obj is Amount amount && Equals(amount);
        public bool Equals(Amount other) => Equals(this, other);
        /// <summary>
        /// Decimal equality ignores trailing zeros, so 1.5 and 1.50 compare equal, and decimal
        /// hashing agrees with that.
        /// </summary>
        public static bool Equals(Amount x, Amount y) => x.amount == y.amount;

        public static bool operator ==(Amount x, Amount y) => Equals(x, y);
        public static bool operator !=(Amount x, Amount y) => !Equals(x, y);

        public int CompareTo(Amount other) => amount.CompareTo(other.amount);

        public string ToString(string format, IFormatProvider formatProvider) => amount.ToString(format, formatProvider);
        public string ToString(IFormatProvider formatProvider) => ToString(null, formatProvider);
        /// <summary>
        /// Uses the invariant culture so the text does not depend on the current thread culture.
        /// </summary>
        public override string ToString() => ToString(CultureInfo.InvariantCulture);
    }
}
