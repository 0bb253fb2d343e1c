/*
 * Models a block payload length as a value type limited to 1 to 500, the same bounds as
 * ChduBlockData. Construction from a ushort, whether explicit or through the implicit conversion,
 * validates the range and throws ArgumentException outside it. As a result, a parsed reply whose
 * length field is 0 or above 500 fails at the point of reading. Converting back yields a uint,
 * which lets the value size arrays and copy counts directly. Equality and ordering follow the
 * wrapped number.
 */
using System;
using System.Globalization;

namespace CyroRex.GardaVio {

    public struct ChduBlockDataLength : IEquatable<ChduBlockDataLength>, IComparable<ChduBlockDataLength> {

        public const int MinValue = 1;
        public const int MaxValue = 500;

        private readonly ushort value;

        /// <summary>
        /// For example, 500 is accepted, 501 throws "above maximum" and 0 throws "below minimum".
        /// </summary>
        public ChduBlockDataLength(ushort value) {
            if(value > MaxValue)
                throw new ArgumentException("Value is above maximum.", nameof (value));

            if(value < MinValue)
                throw new ArgumentException("Value is below minimum.", nameof (value));

            this.value = value;
        }

        /// <summary>
        /// Because this conversion validates, a method that returns ChduBlockDataLength from a
        /// ushort throws for out-of-range values rather than storing them.
        /// </summary>
        public static implicit operator ChduBlockDataLength(ushort value) {
            return new ChduBlockDataLength(value);
        }

        public static implicit operator uint(ChduBlockDataLength amount) {
            return amount.value;
        }

        public uint ToUInt32() {
            return this.value;
        }

        public override int GetHashCode() {
            // ReSharper disable once NonReadonlyMemberInGetHashCode
            return this.value.GetHashCode();
        }

        public override bool Equals(object obj) {
            return obj is ChduBlockDataLength && this.Equals((ChduBlockDataLength) obj);
        }

        public bool Equals(ChduBlockDataLength other) {
            return Equals(this, other);
        }

        public static bool Equals(ChduBlockDataLength x, ChduBlockDataLength y) {
            return x.value == y.value;
        }

        // ReSharper disable once UseEqualsMethod.Global
        public static bool operator ==(ChduBlockDataLength x, ChduBlockDataLength y) {
            return Equals(x, y);
        }

        public static bool operator !=(ChduBlockDataLength x, ChduBlockDataLength y) {
            return !Equals(x, y);
        }

        /// <summary>
        /// Compares as unsigned numbers, so 20 &lt; 300, and the operators below follow this
        /// result.
        /// </summary>
        public int CompareTo(ChduBlockDataLength other) {
            return this.value.CompareTo(other.value);
        }

        public override string ToString() {
            return this.value.ToString(CultureInfo.InvariantCulture);
        }

        public static bool operator <(ChduBlockDataLength left, ChduBlockDataLength right) {
            return left.CompareTo(right) < 0;
        }

        public static bool operator <=(ChduBlockDataLength left, ChduBlockDataLength right) {
            return left.CompareTo(right) <= 0;
        }

        public static bool operator >(ChduBlockDataLength left, ChduBlockDataLength right) {
            return left.CompareTo(right) > 0;
        }

        public static bool operator >=(ChduBlockDataLength left, ChduBlockDataLength right) {
            return left.CompareTo(right) >= 0;
        }

    }

}
