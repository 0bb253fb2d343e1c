/*
 * Immutable voucher identifier string of 1 to 50 characters with no control characters, validated
 * on every construction path. Equality, hashing and ordering are ordinal, null converts to null in
 * both implicit conversions, and every clone path builds a new validated instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WellaLio.Core.Resources;

namespace WellaLio.Core.Data
{
    public sealed class VoucherNumber : ICloneable, IEnumerable<char>, IEquatable<VoucherNumber>, IComparable<VoucherNumber>, IDeepCloneable<VoucherNumber>, IDeepCloneable
    {
        public const byte MinLength = 1;
        public const byte MaxLength = 50;

        private readonly string _value;

        /// <summary>
        /// Null gives ArgumentNullException; any other invalid value gives ArgumentException
        /// carrying ValidationMessages.InvalidVoucherFormat.
        /// </summary>
        public VoucherNumber(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            EnsureValueIsCorrect(value);

            _value = value;
        }

        public int Length => _value.Length;

        public static bool IsValid(string value)
        {
            // Length counts UTF-16 code units. For example, "AB-12" passes, "" fails on length,
            // and a value containing a tab fails because char.IsControl is true for it.
            return value != null && value.Length >= MinLength && value.Length <= MaxLength && value.All(c => !char.IsControl(c));
        }

        private static void EnsureValueIsCorrect(string value)
        {
            if (!IsValid(value))
            {
                throw new ArgumentException(ValidationMessages.InvalidVoucherFormat, nameof(value));
            }
        }

        /// <summary>
        /// Null maps to null instead of throwing, but an empty or otherwise invalid string still
        /// throws ArgumentException.
        /// </summary>
        public static implicit operator VoucherNumber(string value)
        {
            if (value == null)
            {
                return null;
            }

            return new VoucherNumber(value);
        }

        public static implicit operator string(VoucherNumber number)
        {
            if (ReferenceEquals(number, null))
            {
                return null;
            }

            return number._value;
        }

        /// <summary>
        /// string.GetHashCode is ordinal, matching the ordinal comparison in Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as VoucherNumber);
        }

        public bool Equals(VoucherNumber other)
        {
            return Equals(this, other);
        }

        public static bool Equals(VoucherNumber x, VoucherNumber y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (ReferenceEquals(x, null) || ReferenceEquals(y, null))
            {
                return false;
            }

            return string.Equals(x._value, y._value, StringComparison.Ordinal);
        }

        public static bool operator ==(VoucherNumber x, VoucherNumber y)
        {
            return Equals(x, y);
        }

        public static bool operator !=(VoucherNumber x, VoucherNumber y)
        {
            return !Equals(x, y);
        }

        /// <summary>
        /// A null argument sorts this instance after it; other values are ordered by ordinal
        /// character codes, so "B" sorts before "a".
        /// </summary>
        public int CompareTo(VoucherNumber other)
        {
            if (other == null)
            {
                return 1;
            }

            return string.Compare(_value, other._value, StringComparison.Ordinal);
        }

        public override string ToString()
        {
            return _value;
        }

        public IEnumerator<char> GetEnumerator()
        {
            return _value.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public VoucherNumber DeepClone()
        {
            return new VoucherNumber(_value);
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }

        /// <summary>
        /// ICloneable.Clone returns a new instance through DeepClone rather than this one.
        /// </summary>
        object ICloneable.Clone()
        {
            return DeepClone();
        }
    }
}
