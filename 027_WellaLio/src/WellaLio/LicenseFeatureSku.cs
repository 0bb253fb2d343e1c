using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CommunityToolkit.Diagnostics;

namespace WellaLio
{
    /// <summary>
    /// Represents a license feature SKU.
    /// </summary>
    public readonly struct LicenseFeatureSku : IEquatable<LicenseFeatureSku>
    {
        /// <summary>
        /// Holds only the predefined SKUs registered by the private Create; SKUs made through the
        /// constructor, FromString or the public Create are never added.
        /// </summary>
        private static readonly HashSet<LicenseFeatureSku> all = new();

        /// <summary>
        /// The maximum length of SKU in number of characters.
        /// </summary>
        public static readonly int MaxLength = 64;

        /// <summary>
        /// One or more ASCII letters, digits or hyphens. In RegexPattern's second alternative,
        /// underscores may appear only between such runs, never first or last. For example,
        /// "Portos_GarleLia" matches, while "_GarleLia" and "GarleLia_" do not.
        /// </summary>
        private static readonly String regexCharset = "[a-zA-Z0-9-]+";

        /// <summary>
        /// A regex pattern that SKU must match.
        /// </summary>
        public static readonly String RegexPattern =
            $"^({regexCharset}){{0,{MaxLength}}}$|^({regexCharset}){{1,1}}(_|{regexCharset}){{0,{MaxLength - 1}}}({regexCharset}){{1,1}}$";


        /// <summary>
        /// Gets the comparer used to compare features SKU.
        /// </summary>
        public static readonly StringComparer Comparer = StringComparer.OrdinalIgnoreCase;

        /// <summary>
        /// Static initializers run in textual order. all, regexCharset and RegexPattern must be
        /// declared above these fields: Create validates against RegexPattern and locks all, so
        /// moving them below would fail type initialization.
        /// </summary>
        private static readonly LicenseFeatureSku garleLia = Create("GarleLia");
        private static readonly LicenseFeatureSku macOS = Create("MacOS");
        private static readonly LicenseFeatureSku linux = Create("Linux");
        private static readonly LicenseFeatureSku android = Create("Android");
        private static readonly LicenseFeatureSku portosGarleLiaPohoda = Create("Portos");


        private readonly String value;

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseFeatureSku"/> struct.
        /// </summary>
        /// <param name="sku">The features SKU.</param>
        public LicenseFeatureSku(String sku)
        {
            // An invalid value throws FormatException. A null value makes Regex.IsMatch throw
            // ArgumentNullException.
            if (!IsValid(sku))
            {
                throw new FormatException();
            }

            this.value = sku;
        }

        /// <summary>
        /// Gets the value of this instance.
        /// </summary>
        public String Value
        {
            get { return this.value; }
        }

        /// <summary>
        /// Gets the SKU for the garleLia application.
        /// </summary>
        public static LicenseFeatureSku GarleLia
        {
            get { return garleLia; }
        }

        /// <summary>
        /// Gets the SKU for the macOS platform.
        /// </summary>
        public static LicenseFeatureSku MacOS
        {
            get { return macOS; }
        }

        /// <summary>
        /// Gets the SKU for the Linux platform.
        /// </summary>
        public static LicenseFeatureSku Linux
        {
            get { return linux; }
        }

        /// <summary>
        /// Gets the SKU for the Android platform.
        /// </summary>
        public static LicenseFeatureSku Android
        {
            get { return android; }
        }



        /// <summary>
        /// Gets the SKU for the Portos and garleLia application integration.
        /// </summary>
        public static LicenseFeatureSku PortosGarleLiaPohoda
        {
            get { return portosGarleLiaPohoda; }
        }

        private static LicenseFeatureSku Create(String sku)
        {
            var result = new LicenseFeatureSku(sku);
            lock (all)
            {
                all.Add(result);
            }

            return result;
        }

        /// <summary>
        /// Determines whether the specified <see cref="string"/> contains valid SKU.
        /// </summary>
        public static Boolean IsValid(String sku)
        {
            return Regex.IsMatch(sku, RegexPattern);
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <returns><c>true</c> if the specified object is equal to the current object; otherwise, <c>false</c>.</returns>
        /// <param name="obj">The object to compare with the current object.</param>
        public override Boolean Equals(Object? obj)
        {
            if (obj is LicenseFeatureSku other)
            {
                return this.Equals(other);
            }

            return false;
        }

        /// <summary>
        /// Determines whether the specified feature SKU is equal to the current object.
        /// </summary>
        /// <param name="sku">The SKU to compare with the current object.</param>
        /// <returns><see langword="true"/> if specified feature is equal to the current object; otherwise, <see langword="false"/>.</returns>
        public Boolean Equals(String? sku)
        {
            // Ordinal and case-insensitive, so "garlelia" equals GarleLia.
            return Comparer.Equals(this.Value, sku);
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <returns><c>true</c> if the specified object is equal to the current object; otherwise, <c>false</c>.</returns>
        /// <param name="other">The object to compare with the current object.</param>
        public Boolean Equals(LicenseFeatureSku other)
        {
            return Equals(this, other);
        }

        /// <summary>
        /// Determines whether the specified object are equal.
        /// </summary>
        /// <returns><c>true</c> if the specified object are equal; otherwise, <c>false</c>.</returns>
        /// <param name="left">The first object to compare.</param>
        /// <param name="right">The second object to compare.</param>
        public static Boolean Equals(LicenseFeatureSku left, LicenseFeatureSku right)
        {
            return Comparer.Equals(left.Value, right.Value);
        }

        /// <summary>
        /// Serves as the default hash function. 
        /// </summary>
        /// <returns>A hash code for the current object.</returns>
        public override Int32 GetHashCode()
        {
            var hash = new HashCode();
            // Hashes with the same comparer as Equals, so values differing only in case get equal
            // hashes, as HashSet and dictionaries require.
            hash.Add(Value, Comparer);
            return hash.ToHashCode();
        }

        /// <summary>
        /// Gets all pre-defined SKU.
        /// </summary>
        public static IReadOnlyCollection<LicenseFeatureSku> GetAll()
        {
            lock (all)
            {
                // Copied under the lock so callers get a snapshot.
                return all.ToList();
            }
        }

        /// <summary>
        /// Defines an implicit conversion of a <see langword="string"/> to a <see cref="LicenseFeatureSku"/>.
        /// </summary>
        public static implicit operator LicenseFeatureSku(String sku)
        {
            // This implicit conversion throws FormatException for a string that fails IsValid.
            return FromString(sku);
        }

        /// <summary>
        /// Creates a new instance of <see cref="LicenseFeatureSku"/> from the specified string.
        /// </summary>
        /// <param name="sku">The feature SKU.</param>
        public static LicenseFeatureSku FromString(String sku)
        {
            return new LicenseFeatureSku(sku);
        }

        /// <summary>
        /// Defines an implicit conversion of a <see cref="LicenseFeatureSku"/> to a <see langword="string"/>.
        /// </summary>
        public static implicit operator String(LicenseFeatureSku sku)
        {
            // A default instance has no value, so this returns null.
            return sku.Value;
        }

        /// <summary>
        /// Determines whether the specified object are equal.
        /// </summary>
        /// <returns><c>true</c> if the specified object are equal; otherwise, <c>false</c>.</returns>
        /// <param name="left">The first object to compare.</param>
        /// <param name="right">The second object to compare.</param>
        public static Boolean operator ==(LicenseFeatureSku left, LicenseFeatureSku right)
        {
            return Equals(left, right);
        }

        /// <summary>
        /// Determines whether the specified object are not equal.
        /// </summary>
        /// <returns><c>true</c> if the specified object are not equal; otherwise, <c>false</c>.</returns>
        /// <param name="left">The first object to compare.</param>
        /// <param name="right">The second object to compare.</param>
        public static Boolean operator !=(LicenseFeatureSku left, LicenseFeatureSku right)
        {
            return !Equals(left, right);
        }

        /// <summary>
        /// Returns the string representation of the SKU value.
        /// </summary>
        public override String ToString()
        {
            return this.Value;
        }

        /// <summary>
        /// Creates an instance of <see cref="LicenseFeatureSku"/> from the specified string prefix and parts.
        /// Parts are separated by underscore and concatenated.
        /// </summary>
        /// <param name="prefix">The SKU prefix.</param>
        /// <param name="parts">The SKU parts to concatenate.</param>
        public static LicenseFeatureSku Create(String? prefix, params String?[] parts)
        {
            // The prefix comes first and null or empty entries are dropped. For example,
            // Create("Portos", null, "GarleLia") gives "Portos_GarleLia".
            parts = Enumerable.Empty<String>()
                .Concat(new[] { prefix })
                .Concat(parts)
                .Where(m => !String.IsNullOrEmpty(m))
                .ToArray();

            var value = String.Join('_', parts);
            // The joined value is still validated, so a part with characters outside the charset
            // throws FormatException.
            var result = new LicenseFeatureSku(value!);
            return result;
        }
    }
}
