/*
 * Serializable form of one licensed feature, converted to and from ProductLicenseFeature by Create
 * and ToModel.
 */
using CyroRex.Portos.Core.Models;
using System;

namespace CyroRex.Portos.Core.DTOs
{
    public sealed class ProductLicenseFeatureDto
    {
        /// <summary>
        /// ProductSku and Name start as empty strings, so a DTO whose data leaves them out still
        /// holds non-null values. RawValue is left null.
        /// </summary>
        public ProductLicenseFeatureDto()
        {
            ProductSku = string.Empty;
            Name = string.Empty;
        }


        public string ProductSku { get; set; }

        public string RawValue { get; set; }

        public string Name { get; set; }

        public DateTime ActivationTime { get; set; }

        /// <summary>
        /// Null is carried through unchanged in both directions.
        /// </summary>
        public DateTime? ExpirationTime { get; set; }



        public static ProductLicenseFeatureDto Create(ProductLicenseFeature feature)
        {
            if (feature == null) throw new ArgumentNullException(nameof(feature));

            return new()
            {
                ProductSku = feature.ProductSku,
                RawValue = feature.RawValue,
                Name = feature.Name,
                ActivationTime = feature.ActivationTime,
                ExpirationTime = feature.ExpirationTime,
            };
        }

        public ProductLicenseFeature ToModel()
        {
            // Arguments are passed by position, so their order must match the
            // ProductLicenseFeature constructor.
            return new ProductLicenseFeature(ProductSku, RawValue, Name, ActivationTime, ExpirationTime);
        }
    }
}
