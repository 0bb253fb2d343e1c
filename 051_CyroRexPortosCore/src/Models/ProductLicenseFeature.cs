/*
 * Represents one named, time-bounded license feature identified by a SKU string with an optional
 * raw string value. The public constructor validates the values and normalizes the times to UTC.
 * The protected internal constructors let derived feature types clone an instance or convert a
 * generic feature, and two of them insist on a specific SKU. Equality and hashing use the same
 * members: ordinal string comparison of SKU, raw value and name, plus the UTC activation and
 * expiration times.
 */
using System;

namespace CyroRex.Portos.Core.Models
{
    public class ProductLicenseFeature : IEquatable<ProductLicenseFeature>
    {
        /// <summary>
        /// Cloning hook.
        /// </summary>
        protected internal ProductLicenseFeature(ProductLicenseFeature feature)
        {
            if (feature is null)
            {
                throw new ArgumentNullException(nameof(feature));
            }

            ProductSku = feature.ProductSku;
            RawValue = feature.RawValue;
            Name = feature.Name;
            ActivationTime = feature.ActivationTime;
            ExpirationTime = feature.ExpirationTime;
        }

        /// <summary>
        /// Cloning hook.
        /// </summary>
        protected internal ProductLicenseFeature(ProductLicenseFeature feature, string expectedProductSku)
        {
            if (feature is null)
            {
                throw new ArgumentNullException(nameof(feature));
            }

            // The comparison is ordinal and so case-sensitive: a feature with SKU "dkps" fails
            // when "DKPs" is expected.
            if (!StringComparer.Ordinal.Equals(feature.ProductSku, expectedProductSku))
            {
                throw new ArgumentException($"Expected feature with SKU '{expectedProductSku}' but got '{feature.ProductSku}'.", nameof(feature));
            }

            ProductSku = feature.ProductSku;
            RawValue = feature.RawValue;
            Name = feature.Name;
            ActivationTime = feature.ActivationTime;
            ExpirationTime = feature.ExpirationTime;
        }

        protected internal ProductLicenseFeature(string expectedProductSku, string productSku, string rawValue, string name, DateTime activationTime, DateTime? expirationTime = null)
            : this(productSku, rawValue, name, activationTime, expirationTime)
        {
            // The chained constructor validates first, so an empty SKU or name raises its own
            // error before the SKU mismatch check runs.
            if (!StringComparer.Ordinal.Equals(expectedProductSku, productSku))
            {
                throw new ArgumentException($"Expected feature with SKU '{expectedProductSku}' but got '{productSku}'.", nameof(productSku));
            }
        }

        /// <summary>
        /// RawValue may be null or empty; only the SKU and name must contain non-white-space text.
        /// </summary>
        public ProductLicenseFeature(string productSku, string rawValue, string name, DateTime activationTime, DateTime? expirationTime = null)
        {
            if (String.IsNullOrWhiteSpace(productSku))
            {
                throw new ArgumentException("Value can not be empty or white-space.", nameof(productSku));
            }

            if (String.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException("Value can not be empty or white-space.", nameof(name));
            }

            // Normalizing here makes the expiration comparison below, and later equality checks,
            // compare instants rather than clock readings of different kinds.
            activationTime = activationTime.ToUniversalTime();

            expirationTime = expirationTime?.ToUniversalTime();

            // An expiration equal to the activation time is accepted; only a strictly earlier
            // expiration is refused.
            if (expirationTime.HasValue &&
                (expirationTime.HasValue && expirationTime.Value < activationTime))
            {
                throw new ArgumentOutOfRangeException(nameof(expirationTime));
            }

            ProductSku = productSku;
            RawValue = rawValue;
            Name = name;
            ActivationTime = activationTime;
            ExpirationTime = expirationTime;
        }

        public string ProductSku { get; }
        public string? RawValue { get; }
        public string Name { get; }
        public DateTime ActivationTime { get; }
        public DateTime? ExpirationTime { get; }

        /// <summary>
        /// Hashes the same five members with the same ordinal comparer that Equals uses, so equal
        /// features produce equal hash codes.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = new HashCode();
            hashCode.Add(ProductSku, StringComparer.Ordinal);
            hashCode.Add(RawValue, StringComparer.Ordinal);
            hashCode.Add(Name, StringComparer.Ordinal);
            hashCode.Add(ActivationTime);
            hashCode.Add(ExpirationTime);
            return hashCode.ToHashCode();
        }

        public override bool Equals(object? obj)
        {
            return this.Equals(obj as ProductLicenseFeature);
        }

        public bool Equals(ProductLicenseFeature? other)
        {
            return Equals(this, other);
        }

        /// <summary>
        /// Two nulls, or the same instance, count as equal through ReferenceEquals; one null
        /// against a non-null is unequal.
        /// </summary>
        public static bool Equals(ProductLicenseFeature? left, ProductLicenseFeature? right)
        {
            if (ReferenceEquals(left, right))
            {
                return true;
            }

            if (left is null || right is null)
            {
                return false;
            }

            return StringComparer.Ordinal.Equals(left.ProductSku, right.ProductSku)
                && StringComparer.Ordinal.Equals(left.RawValue, right.RawValue)
                && StringComparer.Ordinal.Equals(left.Name, right.Name)
                && left.ActivationTime.ToUniversalTime() == right.ActivationTime.ToUniversalTime()
                && left.ExpirationTime?.ToUniversalTime() == right.ExpirationTime?.ToUniversalTime();
        }

        /// <summary>
        /// Gives, for example, "MaxDeviceCount = '5'", or "X = (NULL)" when the raw value is null.
        /// </summary>
        public override string ToString() => ProductSku + (RawValue is null ? " = (NULL)" : $" = '{RawValue}'");
    }
}
