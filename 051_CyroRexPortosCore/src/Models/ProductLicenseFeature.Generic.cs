/*
 * Gives a license feature a typed value: subclasses convert the raw string into a TValue through
 * the abstract GetValue(string?), and the parameterless GetValue() passes the inherited RawValue
 * to it on every call, so nothing is cached. Constructors only forward to the base class, and
 * equality and hashing defer to the base as well.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Feature holding evaluated <typeparamref name="TValue"/> value.
    /// </summary>
    /// <typeparam name="TValue">The type of the evaluated value.</typeparam>
    public abstract class ProductLicenseFeature<TValue>: ProductLicenseFeature, IEquatable<ProductLicenseFeature<TValue>>
    {
        protected ProductLicenseFeature(string productSku, string? rawValue, string name, DateTime activationTime, DateTime? expirationTime = null)
            : base(productSku, rawValue, name, activationTime, expirationTime)
        {
        }


        protected internal ProductLicenseFeature(ProductLicenseFeature feature)
            : base(feature)
        {
        }


        protected internal ProductLicenseFeature(ProductLicenseFeature feature, string expectedProductSku)
            : base(feature, expectedProductSku)
        {
        }


        protected internal ProductLicenseFeature(string expectedProductSku, string productSku, string? rawValue, string name, DateTime activationTime, DateTime? expirationTime = null)
            : base(expectedProductSku, productSku, rawValue, name, activationTime, expirationTime)
        {
        }


        /// <summary>
        /// Conversion hook for subclasses; it may receive null when the feature carries no raw
        /// value.
        /// </summary>
        protected abstract TValue GetValue(string? rawValue);


        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Kept in step with Equals, which also defers to the base, so equal instances hash
            // alike.
            return base.GetHashCode();
        }

        /// <inheritdoc />
        public override bool Equals(object? obj)
        {
            return base.Equals(obj as ProductLicenseFeature<TValue>);
        }

        /// <inheritdoc />
        public bool Equals(ProductLicenseFeature<TValue>? other)
        {
            if (other is null)
                return false;

            return base.Equals(other);
        }


        public TValue GetValue()
        {
            return this.GetValue(this.RawValue);
        }
    }
}
