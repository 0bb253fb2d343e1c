using System;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Information about the product license request.
    /// </summary>
    public sealed class ProductLicenseRequestFeature : IEquatable<ProductLicenseRequestFeature>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProductLicenseRequestFeature"/> class.
        /// </summary>
        /// <param name="productSku">
        /// The primary identifier (<see cref="ProductLicenseFeature.ProductSku"/>) of a feature in the product license.
        /// That is the unique identifier specific for the product.
        /// </param>
        /// <param name="rawValue">
        /// The value (<see cref="ProductLicenseFeature.RawValue"/>) of a feature in the product license.
        /// </param>
        /// <param name="name">
        /// The name of a product specific features active for the user.
        /// That is the name of the product license features user needs to enable.
        /// </param>
        /// <param name="activationTime">
        /// The time from which the feature/license is valid.
        /// </param>
        /// <param name="expirationTime">
        /// The time to which the feature/license is valid.
        /// </param>
        /// <exception cref="ArgumentException">
        /// <para><paramref name="productSku"/> is <see langword="null"/>, empty or white-space.</para>
        /// <para>-or-</para>
        /// <para><paramref name="name"/> is <see langword="null"/>, empty or white-space.</para>
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="expirationTime"/> is before <paramref name="activationTime"/>.</exception>
        public ProductLicenseRequestFeature(string productSku, string? rawValue, string name, DateTime? activationTime, DateTime? expirationTime = null)
        {
            // A null, empty or white-space SKU is rejected because it is the feature's primary
            // identifier.
            if (string.IsNullOrWhiteSpace(productSku))
                throw new ArgumentException($"Value can not be empty or white-space.", nameof(productSku));

            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException($"Value can not be empty or white-space.", nameof(name));

            // Converts both times to UTC before comparing them, so values of different
            // DateTimeKind are checked on one scale. Unspecified values are treated as local by
            // ToUniversalTime.
            activationTime = activationTime?.ToUniversalTime();
            expirationTime = expirationTime?.ToUniversalTime();

            // The order is checked only when both ends are present. An equal activation and
            // expiration time is accepted.
            if (activationTime is not null && expirationTime is not null && (expirationTime < activationTime))
                throw new ArgumentOutOfRangeException(nameof(expirationTime));

            this.ProductSku = productSku;
            this.RawValue = rawValue;
            this.Name = name;
            this.ActivationTime = activationTime;
            this.ExpirationTime = expirationTime;
        }


        /// <summary>
        /// Gets the primary identifier (<see cref="ProductLicenseFeature.ProductSku"/>) of a feature in the product license.
        /// </summary>
        /// <value>The product specific unique identifier.</value>
        public string ProductSku { get; }

        /// <summary>
        /// Gets the value (<see cref="ProductLicenseFeature.RawValue"/>) of a feature in the product license.
        /// </summary>
        /// <value>The raw value.</value>
        public string? RawValue { get; }

        /// <summary>
        /// Gets the name of a product specific license feature.
        /// That is the name of the product license requested by the user.
        /// </summary>
        /// <value>The feature name.</value>
        public string Name { get; }

        /// <summary>
        /// Gets the time from which the requested license is valid.
        /// </summary>
        /// <value>The requested lecense feature activation time.</value>
        public DateTime? ActivationTime { get; }

        /// <summary>
        /// Gets the time to which the requested license is valid.
        /// </summary>
        /// <value>The requested lecense feature expiration time.</value>
        public DateTime? ExpirationTime { get; }


        /// <inheritdoc />
        public override int GetHashCode()
        {
            var hash = new HashCode();
            // The ordinal comparer matches the ordinal comparison in Equals. A null RawValue
            // hashes without error.
            hash.Add(this.ProductSku, StringComparer.Ordinal);
            hash.Add(this.RawValue, StringComparer.Ordinal);
            hash.Add(this.Name, StringComparer.Ordinal);
            // The stored times are already UTC from the constructor, so this agrees with Equals,
            // which converts again.
            hash.Add(this.ActivationTime);
            hash.Add(this.ExpirationTime);
            return hash.ToHashCode();
        }

        /// <inheritdoc />
        public override bool Equals(object? obj)
        {
            return this.Equals(obj as ProductLicenseRequestFeature);
        }

        /// <inheritdoc />
        public bool Equals(ProductLicenseRequestFeature? other)
        {
            return Equals(this, other);
        }


        /// <summary>
        /// Determines whether the specified objects are equal.
        /// </summary>
        /// <param name="left">The first object to compare.</param>
        /// <param name="right">The second object to compare.</param>
        /// <returns><see langword="true"/> if the objects are considered equal, <see langword="false"/> otherwise. If both objects are <see langword="null"/>, the value <see langword="true"/> is returned.</returns>
        [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "Designed to gracefully handle null values.")]
        public static bool Equals(ProductLicenseRequestFeature? left, ProductLicenseRequestFeature? right)
        {
            if(ReferenceEquals(left, right))
                return true;

            if(left is null || right is null)
                return false;

            // Times are compared as UTC instants. Two nulls are equal, and null never equals a
            // value.
            if (
                StringComparer.Ordinal.Equals(left.ProductSku, right.ProductSku) &&
                StringComparer.Ordinal.Equals(left.RawValue, right.RawValue) &&
                StringComparer.Ordinal.Equals(left.Name, right.Name) &&
                left.ActivationTime?.ToUniversalTime() == right.ActivationTime?.ToUniversalTime() &&
                left.ExpirationTime?.ToUniversalTime() == right.ExpirationTime?.ToUniversalTime())
            {
                return true;
            }

            return false;
        }


        /// <inheritdoc />
        public override string ToString()
        {
            // Shows only the SKU and value, for example "Sku = 'x'", or "= (NULL)" when RawValue
            // is null. Name and times are left out.
            return this.ProductSku + (this.RawValue is not null ? $" = '{this.RawValue}'" : $" = (NULL)");
        }
    }
}
