/*
 * Immutable name-and-version pair with value equality. The constructor rejects null or empty
 * parts, equality and hashing both work on the two strings with ordinal rules, and ToString joins
 * them with one space.
 */
using System;

namespace WellaLio.Core.Data
{
    public sealed class ProductId
    {
        private readonly string _name;
        private readonly string _version;

        /// <summary>
        /// An empty string is rejected the same way as null, with an ArgumentException naming the
        /// bad parameter.
        /// </summary>
        public ProductId(string name, string version)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Cannot be null or empty.", nameof(name));
            }

            if (string.IsNullOrEmpty(version))
            {
                throw new ArgumentException("Cannot be null or empty.", nameof(version));
            }

            _name = name;
            _version = version;
        }

        public string Name => _name;

        public string Version => _version;

        public override bool Equals(object obj)
        {
            // A non-ProductId argument becomes null through the as cast, so the result is false
            // rather than an exception.
            return Equals(obj as ProductId);
        }

        public bool Equals(ProductId productId)
        {
            return Equals(this, productId);
        }

        public static bool Equals(ProductId x, ProductId y)
        {
            // No == operator is declared on this type, so the null checks below compare
            // references.
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            return string.Equals(x.Name, y.Name, StringComparison.Ordinal) && string.Equals(x.Version, y.Version, StringComparison.Ordinal);
        }

        /// <summary>
        /// Hashes the same two strings that Equals compares; string.GetHashCode is ordinal,
        /// matching the ordinal comparison there.
        /// </summary>
        public override int GetHashCode()
        {
#pragma warning disable RECS0025 // Non-readonly field referenced in 'GetHashCode()'
#pragma warning disable RECS0025 // Non-readonly field referenced in 'GetHashCode()'
            unchecked
            {
                int hash = (int)2166136261;

                hash = (hash * 16777619) ^ Name?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ Version?.GetHashCode() ?? 0;
                return hash;
            }
#pragma warning restore RECS0025 // Non-readonly field referenced in 'GetHashCode()'
#pragma warning restore RECS0025 // Non-readonly field referenced in 'GetHashCode()'
        }

        /// <summary>
        /// For example, name "Core" and version "1.2" give "Core 1.2".
        /// </summary>
        public override string ToString()
        {
            return Name + " " + Version;
        }
    }
}
