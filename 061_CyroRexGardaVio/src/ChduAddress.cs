/*
 * Wraps a block address as a uint value type that converts implicitly to and from uint, so callers
 * can pass plain numbers where an address is expected. Equality, hashing and ordering all defer to
 * the wrapped number, and ToString prints it with the invariant culture, so 1234 stays "1234" in
 * any locale.
 */
using System;
using System.Globalization;

namespace CyroRex.GardaVio {

    public struct ChduAddress : IEquatable<ChduAddress>, IComparable<ChduAddress> {

        /// <summary>
        /// No range check is made; any uint is accepted, and the default instance holds 0.
        /// </summary>
        private readonly uint value;

        public ChduAddress(uint value) {
            this.value = value;
        }

        public static implicit operator ChduAddress(uint value) {
            return new ChduAddress(value);
        }

        public static implicit operator uint(ChduAddress address) {
            return address.value;
        }

        public uint ToUInt32() {
            return this.value;
        }

        public override int GetHashCode() {
            // ReSharper disable once NonReadonlyMemberInGetHashCode
            return this.value.GetHashCode();
        }

        public override bool Equals(object obj) {
            return obj is ChduAddress && this.Equals((ChduAddress) obj);
        }

        /// <summary>
        /// Routes through the static Equals so ==, != and both Equals overloads share one rule.
        /// </summary>
        public bool Equals(ChduAddress other) {
            return Equals(this, other);
        }

        public static bool Equals(ChduAddress x, ChduAddress y) {
            return x.value == y.value;
        }

        // ReSharper disable once UseEqualsMethod.Global
        public static bool operator ==(ChduAddress x, ChduAddress y) {
            return Equals(x, y);
        }

        public static bool operator !=(ChduAddress x, ChduAddress y) {
            return !Equals(x, y);
        }

        /// <summary>
        /// Ordering is plain unsigned comparison, so the relational operators below agree with it,
        /// e.g. 10 &lt; 200.
        /// </summary>
        public int CompareTo(ChduAddress other) {
            return this.value.CompareTo(other.value);
        }

        public override string ToString() {
            return this.value.ToString(CultureInfo.InvariantCulture);
        }

        public static bool operator <(ChduAddress left, ChduAddress right) {
            return left.CompareTo(right) < 0;
        }

        public static bool operator <=(ChduAddress left, ChduAddress right) {
            return left.CompareTo(right) <= 0;
        }

        public static bool operator >(ChduAddress left, ChduAddress right) {
            return left.CompareTo(right) > 0;
        }

        public static bool operator >=(ChduAddress left, ChduAddress right) {
            return left.CompareTo(right) >= 0;
        }

    }
}
