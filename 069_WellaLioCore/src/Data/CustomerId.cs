/*
 * Immutable customer identifier string of 1 to 50 characters that must start and end with a
 * non-whitespace character. Equality, hashing and ordering are all ordinal and case-insensitive,
 * so "abc" and "ABC" are the same key in dictionaries and sorts. Instances convert implicitly to
 * and from string, with null mapping to null, and can be cloned or enumerated character by
 * character.
 */
namespace WellaLio.Core.Data
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;

    public sealed class CustomerId : IEquatable<CustomerId>, IComparable<CustomerId>, IDeepCloneable<CustomerId>, IEnumerable<char>
    {
        public const byte MinLength = 1;
        public const byte MaxLength = 50;

        /// <summary>
        /// Copies the already validated string directly, so validation is not repeated.
        /// </summary>
        public CustomerId(CustomerId customerId)
        {
            if (customerId is null) throw new ArgumentNullException(nameof(customerId));

            this.value = customerId.value;
        }

        public CustomerId(string value)
        {
            if (value is null) throw new ArgumentNullException(nameof(value));

            Validate(value);

            this.value = value;
        }

        private readonly string value;
        public int Length => value.Length;

        public static bool IsValid(string? value) => value is not null
            && Regex.IsMatch(value, $@"^(?=[\s\S]{{{ MinLength },{ MaxLength }}}\z)\S(?:[ \S]*\S)?$");

        private static void Validate(string value)
        {
            if (!IsValid(value)) throw new ArgumentException($"Value '{ value }' is invalid.", nameof(value));
        }

        public static implicit operator CustomerId?(string? value)
        {
            if (value is null) return null;

            return new CustomerId(value);
        }
        public static implicit operator string?(CustomerId? customerId)
        {
            if (customerId is null) return null;

            return customerId.value;
        }

        /// <summary>
        /// Hashing with the same case-insensitive comparer as Equals keeps identifiers that differ
        /// only in case in the same hash bucket.
        /// </summary>
        public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(value);

        public override bool Equals(object? obj) => obj is CustomerId id && Equals(id);
        public bool Equals(CustomerId other) => Equals(this, other);
        public static bool Equals(CustomerId x, CustomerId y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (x is null || y is null) return false;

            return string.Equals(x.value, y.value, StringComparison.OrdinalIgnoreCase);
        }

        public static bool operator ==(CustomerId x, CustomerId y) => Equals(x, y);
        public static bool operator !=(CustomerId x, CustomerId y) => !Equals(x, y);

        public int CompareTo(CustomerId other)
        {
            // A null other sorts before any identifier.
            if (other is null) return +1;

            return string.Compare(value, other.value, StringComparison.OrdinalIgnoreCase);
        }

        public override string ToString() => value;

        public CustomerId DeepClone() => new CustomerId(value);
        object IDeepCloneable.DeepClone() => DeepClone();
        object System.ICloneable.Clone() => DeepClone();
        public IEnumerator<char> GetEnumerator() => value.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
