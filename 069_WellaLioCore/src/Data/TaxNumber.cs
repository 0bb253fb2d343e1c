/*
 * Immutable tax number of exactly ten digits, validated on construction. It converts implicitly to
 * and from string, with null mapping to null, and compares and orders with an ordinal
 * case-insensitive rule. It can be cloned or enumerated character by character.
 */
namespace WellaLio.Core.Data
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;

    public sealed class TaxNumber : IEquatable<TaxNumber>, IComparable<TaxNumber>, IDeepCloneable<TaxNumber>, ICloneable, IEnumerable<char>
    {
        public const byte MinLength = 10;
        /// <summary>
        /// Both limits are ten because the number has a fixed length.
        /// </summary>
        public const byte MaxLength = MinLength;
        internal const string DigitPattern = "[0-9]{10}";
        /// <summary>
        /// Anchored at both ends, so extra characters before or after the digits fail; "0123456789"
        /// passes, while the nine-digit "123456789" does not.
        /// </summary>
        private static readonly string Pattern = @"^\d{10}$";

        public TaxNumber(string value)
        {
            if (value is null) throw new ArgumentNullException(nameof(value));

            Validate(value);

            this.value = value;
        }

        private readonly string value;
        public int Length => value.Length;

        public static bool IsValid(string? value) => value is not null && Regex.IsMatch(value, Pattern);

        private static void Validate(string value)
        {
            if (!IsValid(value)) throw new ArgumentException($"Value '{ value }' is invalid.", nameof(value));
        }

        public static implicit operator TaxNumber?(string? value)
        {
            if (value is null) return null;

            return new TaxNumber(value);
        }
        public static implicit operator string?(TaxNumber? dic)
        {
            if (dic is null) return null;

            return dic.value;
        }

        public override int GetHashCode() => value.GetHashCode();

        /// <summary>
        /// After the type test, obj as TaxNumber always yields a non-null TaxNumber here.
        /// </summary>
        public override bool Equals(object? obj) => obj is TaxNumber && Equals(obj as TaxNumber);
        public bool Equals(TaxNumber other) => Equals(this, other);
        public static bool Equals(TaxNumber? x, TaxNumber? y)
        {
            // Two nulls are equal, while a single null is not.
            if (ReferenceEquals(x, y)) return true;
            if (x is null || y is null) return false;

            return string.Equals(x.value, y.value, StringComparison.OrdinalIgnoreCase);
        }

        public static bool operator ==(TaxNumber? x, TaxNumber? y) => Equals(x, y);
        public static bool operator !=(TaxNumber? x, TaxNumber? y) => !Equals(x, y);

        public int CompareTo(TaxNumber? other)
        {
            // Null sorts before any tax number.
            if (other is null) return +1;

            return string.Compare(value, other.value, StringComparison.OrdinalIgnoreCase);
        }

        public override string ToString() => value;

        /// <summary>
        /// Builds the copy through the validating constructor, so it is checked again.
        /// </summary>
        public TaxNumber DeepClone() => new TaxNumber(value);
        object IDeepCloneable.DeepClone() => DeepClone();
        object System.ICloneable.Clone() => DeepClone();
        public IEnumerator<char> GetEnumerator() => value.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
