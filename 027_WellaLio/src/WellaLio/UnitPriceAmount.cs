/*
 * Represents a unit price as a decimal between minus and plus ten million with at most six decimal
 * places. Construction validates the range and scale and throws on anything outside them, and
 * multiplying by a quantity produces an Amount rounded to two places. Comparison, equality and
 * hashing all work on the stored decimal.
 */
using System;
using System.Globalization;
using Utilities;

namespace WellaLio {
    public struct UnitPriceAmount : IEquatable<UnitPriceAmount>, IComparable<UnitPriceAmount>, IFormattable {
        /// <summary>
        /// The bounds are inclusive, so exactly -10000000 and 10000000 are accepted.
        /// </summary>
        public const int MinValue = -10000000;
        public const int MaxValue = +10000000;
        public const int Scale = 6;

        readonly decimal value;

        public UnitPriceAmount(UnitPriceAmount unitPriceAmount)
            : this(unitPriceAmount.value) {
        }

        /// <summary>
        /// A value such as 1.1234567 has seven decimal places, so IsValid rejects it before
        /// truncation is reached.
        /// </summary>
        public UnitPriceAmount(decimal value) {
            if (!IsValid(value)) throw new ArgumentOutOfRangeException(nameof(value));
            this.value = DecimalHelper.TruncateToScale(value, Scale);
        }

        /// <summary>
        /// default(UnitPriceAmount) holds zero, so IsZero is true for an uninitialised instance.
        /// </summary>
        public bool IsPositive => Math.Sign(value) == 1;
        public bool IsNegative => Math.Sign(value) == -1;
        public bool IsZero => Math.Sign(value) == 0;

        public static bool IsValid(decimal value) =>
            value >= MinValue &&
            value <= MaxValue &&
            DecimalHelper.GetScale(value) <= Scale;

        public static implicit operator UnitPriceAmount(decimal value) => new UnitPriceAmount(value);

        /// <summary>
        /// Multiplies at full decimal precision, then rounds once to two places with midpoints away
        /// from zero. For example, 1.234567 times a quantity of 3 gives 3.703701, which becomes
        /// 3.70, and 0.125 times 1 becomes 0.13.
        /// </summary>
        public static Amount operator *(UnitPriceAmount unitPriceAmount, Quantity quantity) =>
            (Amount)Math.Round(unitPriceAmount.value * quantity.Amount, 2, MidpointRounding.AwayFromZero);

        public static Amount operator *(Quantity quantity, UnitPriceAmount unitPriceAmount) =>
            unitPriceAmount * quantity;

        public static bool operator >(UnitPriceAmount x, UnitPriceAmount y) => x.value > y.value;

        public static bool operator <(UnitPriceAmount x, UnitPriceAmount y) => x.value < y.value;

        public static bool operator >=(UnitPriceAmount x, UnitPriceAmount y) => x.value >= y.value;

        public static bool operator <=(UnitPriceAmount x, UnitPriceAmount y) => x.value <= y.value;

        public static implicit operator decimal(UnitPriceAmount unitPriceAmount) => unitPriceAmount.value;

        #region Aplication Specific

        public override int GetHashCode() => value.GetHashCode();

        public override bool Equals(object obj) => obj is UnitPriceAmount && Equals((UnitPriceAmount)obj);

        public bool Equals(UnitPriceAmount other) => Equals(this, other);

        public static bool Equals(UnitPriceAmount x, UnitPriceAmount y) => x.value == y.value;

        public static bool operator ==(UnitPriceAmount x, UnitPriceAmount y) => Equals(x, y);

        public static bool operator !=(UnitPriceAmount x, UnitPriceAmount y) => !Equals(x, y);

        public int CompareTo(UnitPriceAmount other) => value.CompareTo(other.value);

        public string ToString(string format, IFormatProvider formatProvider) => value.ToString(format, formatProvider);

        /// <summary>
        /// The default text uses the FormatStrings.UnitPriceAmount pattern with invariant culture,
        /// so the output does not depend on the current culture.
        /// </summary>
        public override string ToString() => value.ToString(FormatStrings.UnitPriceAmount, CultureInfo.InvariantCulture);

        #endregion
    }
}
