/*
 * Wraps a VAT category number as a byte limited to 1 through 5, checked on construction. Implicit
 * conversions in both directions let it be used like a byte, and the byte-to-category conversion
 * throws outside the range. Equality, ordering, hashing and formatting all work on the stored
 * byte.
 */
using System;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Models
{
    public struct VatCategory : IEquatable<VatCategory>, IComparable<VatCategory>, IFormattable
    {
        public const int MinValue = 1;

        public const int MaxValue = 5;

        /// <summary>
        /// Every constructed value passes IsValid; default(VatCategory) holds 0, because a struct
        /// default does not run the constructor.
        /// </summary>
        private readonly byte value;

        /// <summary>
        /// Copying goes through the byte constructor, so the value is validated again.
        /// </summary>
        public VatCategory(VatCategory category) : this(category.value)
        {
        }

        public VatCategory(byte value)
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
        /// Lets plain bytes stand where a category is expected; e.g. 3 yields category 3, while 6
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public static implicit operator VatCategory(byte value) => new VatCategory(value);

        public static bool operator >(VatCategory x, VatCategory y) => x.value > y.value;

        public static bool operator <(VatCategory x, VatCategory y) => x.value < y.value;

        public static bool operator >=(VatCategory x, VatCategory y) => x.value >= y.value;

        public static bool operator <=(VatCategory x, VatCategory y) => x.value <= y.value;

        /// <summary>
        /// Used for arithmetic such as category - 1 when indexing, which produces an int.
        /// </summary>
        public static implicit operator byte(VatCategory category) => category.value;

        public override int GetHashCode() => value.GetHashCode();

        public override bool Equals(object obj) => obj is VatCategory && Equals((VatCategory)obj);

        public bool Equals(VatCategory other) => Equals(this, other);

        public static bool Equals(VatCategory x, VatCategory y) => x.value == y.value;

        public static bool operator ==(VatCategory x, VatCategory y) => Equals(x, y);

        public static bool operator !=(VatCategory x, VatCategory y) => !Equals(x, y);

        public int CompareTo(VatCategory other) => value.CompareTo(other.value);

        public string ToString(string format, IFormatProvider formatProvider) => value.ToString(format, formatProvider);

        public override string ToString() => value.ToString();
    }
}
