/*
 * Wraps a VAT rate as a whole-number byte from 0 to 100, validated on construction, with the same
 * conversions, comparisons, equality and formatting scheme as the VAT category type.
 */
using System;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Models
{
    public struct VatRate : IEquatable<VatRate>, IComparable<VatRate>, IFormattable
    {
        public const int MinValue = 0;

        /// <summary>
        /// A byte can reach 255, so this upper bound is the check that rejects values; e.g. 20 is
        /// accepted and 150 throws ArgumentOutOfRangeException.
        /// </summary>
        public const int MaxValue = 100;

        private readonly byte value;

        /// <summary>
        /// Re-validates through the byte constructor.
        /// </summary>
        public VatRate(VatRate rate) : this(rate.value)
        {
        }

        public VatRate(byte value)
        {
            if (!IsValid(value))
            {
                var msg = $"Provided value ({value}) does not represent VAT category.";
                throw new ArgumentOutOfRangeException(msg, nameof(value));
            }

            this.value = value;
        }

        public static bool IsValid(byte value) => value >= MinValue && value <= MaxValue;

        /// <summary>
        /// Lets byte values stand where a rate is expected, as VatRates uses when it builds its
        /// array; an out-of-range byte throws here.
        /// </summary>
        public static implicit operator VatRate(byte value) => new VatRate(value);

        public static bool operator >(VatRate x, VatRate y) => x.value > y.value;

        public static bool operator <(VatRate x, VatRate y) => x.value < y.value;

        public static bool operator >=(VatRate x, VatRate y) => x.value >= y.value;

        public static bool operator <=(VatRate x, VatRate y) => x.value <= y.value;

        public static implicit operator byte(VatRate rate) => rate.value;

        public override int GetHashCode() => value.GetHashCode();

        public override bool Equals(object obj) => obj is VatRate && Equals((VatRate)obj);

        public bool Equals(VatRate other) => Equals(this, other);

        /// <summary>
        /// Equality, hash and comparison all use only the stored byte, so two rates built from the
        /// same number are interchangeable.
        /// </summary>
        public static bool Equals(VatRate x, VatRate y) => x.value == y.value;

        public static bool operator ==(VatRate x, VatRate y) => Equals(x, y);

        public static bool operator !=(VatRate x, VatRate y) => !Equals(x, y);

        public int CompareTo(VatRate other) => value.CompareTo(other.value);

        public string ToString(string format, IFormatProvider formatProvider) => value.ToString(format, formatProvider);

        public override string ToString() => value.ToString();
    }
}
