using System;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.API.Core.DTOs
{
    /// <summary>
    /// Specifies product license request feature DTO.
    /// </summary>
    public sealed class ProductLicenseRequestFeatureDto
    {
        /// <summary>
        /// Gets the product SKU.
        /// </summary>
        /// <value>
        /// The product SKU.
        /// </value>
        public string ProductSku { get; set; }

        /// <summary>
        /// Gets the raw value.
        /// </summary>
        /// <value>
        /// The raw value.
        /// </value>
        public string RawValue { get; set; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets the activation time.
        /// </summary>
        /// <value>
        /// The activation time.
        /// </value>
        public DateTime? ActivationTime { get; set; }

        /// <summary>
        /// Gets the expiration time.
        /// </summary>
        /// <value>
        /// The expiration time.
        /// </value>
        public DateTime? ExpirationTime { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductLicenseRequestFeatureDto"/> class.
        /// </summary>
        public ProductLicenseRequestFeatureDto()
        {
            // Defaults the SKU and name to empty strings so that a DTO built without values does
            // not carry nulls. RawValue and the times default to null.
            this.ProductSku = string.Empty;
            this.Name = string.Empty;
        }

        /// <summary>
        /// Converts the current instance to a model.
        /// </summary>
        /// <returns></returns>
        public ProductLicenseRequestFeature ToModel()
        {
            // The values are passed through as they are. The two times can be null.
            return new ProductLicenseRequestFeature(ProductSku, RawValue, Name, ActivationTime, ExpirationTime);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductLicenseRequestFeatureDto" /> class.
        /// </summary>
        /// <param name="feature">The product license request feature.</param>
        /// <exception cref="ArgumentNullException">feature</exception>
        public ProductLicenseRequestFeatureDto(ProductLicenseRequestFeature feature)
        {
            // Copies all five fields, so a round trip through ToModel keeps the same values.
            if (feature == null) throw new ArgumentNullException(nameof(feature));

            this.ProductSku = feature.ProductSku;
            this.RawValue = feature.RawValue;
            this.Name = feature.Name;
            this.ActivationTime = feature.ActivationTime;
            this.ExpirationTime = feature.ExpirationTime;
        }
    }
}
