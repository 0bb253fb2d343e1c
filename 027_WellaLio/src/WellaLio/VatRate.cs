/*
 * Represents a VAT rate as an optional percentage from 0 to 100 with at most two decimal places,
 * where a null value means no rate and is exposed as None. Validation happens in the constructor.
 * Equality, hashing and ordering treat None as a distinct value that sorts before every numeric
 * rate, and text output shows "--" for None.
 */
using System;
using System.Globalization;
using Utilities;

namespace WellaLio {
    public readonly struct VatRate : IEquatable<VatRate>, IComparable<VatRate>, IFormattable {
        public const byte Scale = 2;
        public const decimal MinValue = 0m;
        public const decimal MaxValue = 100m;

        public static readonly VatRate Zero = new VatRate(0m);
        /// <summary>
        /// default(VatRate) also holds null, so it equals None rather than Zero.
        /// </summary>
        public static readonly VatRate None = new VatRate(null);

        readonly decimal? value;

        public VatRate(decimal? value) {
            if (!IsValid(value)) throw new ArgumentOutOfRangeException(nameof(value));
            this.value = DecimalHelper.TruncateNullableToScale(value, Scale);
        }

        public VatRate(decimal value)
            : this((decimal?)value) {
        }

        public bool IsNone => value == null;

        /// <summary>
        /// Null passes without further checks. A number must lie in 0 to 100 inclusive with a scale
        /// of at most 2, so 12.5 passes, while 12.345 and 100.01 make the constructor throw.
        /// </summary>
        public static bool IsValid(decimal? value) =>
            value == null ||
            value >= MinValue &&
            value <= MaxValue &&
            DecimalHelper.GetScale(value.Value) <= Scale;

        public static implicit operator VatRate(decimal? value) => new VatRate(value);
        public static implicit operator decimal?(VatRate amount) => amount.ToDecimal();

        public decimal? ToDecimal() => value;

        #region Aplication Specific

        public override int GetHashCode() => value.GetHashCode();

        public override bool Equals(object obj) => obj is VatRate rate && Equals(rate);

        public bool Equals(VatRate other) => Equals(this, other);

        public static bool Equals(VatRate x, VatRate y) => x.value == y.value;

        public static bool operator ==(VatRate x, VatRate y) => Equals(x, y);
        public static bool operator !=(VatRate x, VatRate y) => !Equals(x, y);

        /// <summary>
        /// None equals None, None is less than any number, and two numbers compare as decimals, so
        /// None &lt; 0 &lt; 21.
        /// </summary>
        public int CompareTo(VatRate other) =>
            value == null ? other.value == null ? 0 : -1
                          : other.value == null ? 1
                                                : value.Value.CompareTo(other.value.Value);

        /// <summary>
        /// Each ToString falls back to "--" when the rate is None, whatever format or provider is
        /// given.
        /// </summary>
        public string ToString(string format, IFormatProvider provider) => value?.ToString(format, provider) ?? "--";
        public string ToString(IFormatProvider provider) => value?.ToString(provider) ?? "--";
        public override string ToString() => value?.ToString(FormatStrings.VatRate, CultureInfo.InvariantCulture) ?? "--";

        public static bool operator <(VatRate left, VatRate right) => left.CompareTo(right) < 0;
        public static bool operator <=(VatRate left, VatRate right) => left.CompareTo(right) <= 0;
        public static bool operator >(VatRate left, VatRate right) => left.CompareTo(right) > 0;
        public static bool operator >=(VatRate left, VatRate right) => left.CompareTo(right) >= 0;

        #endregion
    }
}
