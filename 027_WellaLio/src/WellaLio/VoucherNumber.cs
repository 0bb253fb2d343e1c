/*
 * Wraps a voucher number string of 1 to 50 characters with no control characters. The constructor
 * rejects null and then validates the format, so every instance holds a valid string. Equality,
 * hashing and ordering use ordinal, case-sensitive comparison, and the value can be enumerated
 * character by character or deep-cloned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WellaLio.Resources;

namespace WellaLio {
    public sealed class VoucherNumber : 
                                 IEquatable<VoucherNumber>, 
                                 IComparable<VoucherNumber>, 
                                 IDeepCloneable<VoucherNumber>,
                                 IEnumerable<char> {
        public const byte MinLength = 1;
        public const byte MaxLength = 50;

        private readonly string value;

        public VoucherNumber(string value) {
            // Null is checked first, so it throws ArgumentNullException rather than the format
            // error that Validate would raise.
            if (value == null) throw new ArgumentNullException(nameof(value));

            Validate(value);

            this.value = value;
        }

        public int Length => value.Length;

        /// <summary>
        /// For null, value?.Length is null and the lifted comparison yields false, so IsValid(null)
        /// returns false without throwing. A tab or newline anywhere in the string makes it
        /// invalid.
        /// </summary>
        public static bool IsValid(string value) => value?.Length >= MinLength 
                                                 && value.Length <= MaxLength 
                                                 && value.All(s => !char.IsControl(s));

        static void Validate(string s) {
            if (!IsValid(s)) throw new ArgumentException(ValidationMessages.InvalidVoucherFormat, nameof(s));
        }

        /// <summary>
        /// Null converts to null, but an invalid non-null string throws ArgumentException at the
        /// point of conversion.
        /// </summary>
        public static implicit operator VoucherNumber(string value) => value == null ? null : new VoucherNumber(value);

        public static implicit operator string(VoucherNumber number) => number == null ? null : number.value;

        public override int GetHashCode() {
            var hash = new HashCode();
            hash.Add(value, StringComparer.Ordinal);
            return hash.ToHashCode();
        }

        public override bool Equals(object obj) => Equals(obj as VoucherNumber);

        public bool Equals(VoucherNumber other) => Equals(this, other);

        public static bool Equals(VoucherNumber x, VoucherNumber y) {
            if (ReferenceEquals(x, y)) return true;
            if (x is null || y is null) return false;
            return string.Equals(x.value, y.value, StringComparison.Ordinal);
        }

        public static bool operator ==(VoucherNumber x, VoucherNumber y) => Equals(x, y);

        public static bool operator !=(VoucherNumber x, VoucherNumber y) => !Equals(x, y);

        /// <summary>
        /// A null other sorts below every instance; otherwise ordinal order applies, so "A10" comes
        /// before "A9" and "B" before "a".
        /// </summary>
        public int CompareTo(VoucherNumber other) {
            if (other == null) return 1;
            return string.Compare(value, other.value, StringComparison.Ordinal);
        }

        public override string ToString() => value;

        public IEnumerator<char> GetEnumerator() => value.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public VoucherNumber DeepClone() => new VoucherNumber(value);
        object IDeepCloneable.DeepClone() => DeepClone();
        #region IDeepCloneable implementation for ICloneable.
        /// <summary>
        /// The explicit ICloneable.Clone also returns a new VoucherNumber.
        /// </summary>
        object ICloneable.Clone() => DeepClone();
        #endregion
    }
}
