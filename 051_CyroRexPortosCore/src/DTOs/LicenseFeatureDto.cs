/*
 * Carries one licensed feature for transfer, with its SKU, raw value, name and activation window.
 * It is built from ProductLicenseFeature and can be copied through IDeepCloneable.
 */
using System;
using CyroRex.Data;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class LicenseFeatureDto : IDeepCloneable<LicenseFeatureDto>, IDeepCloneable
    {
        /// <summary>
        /// Name starts as an empty string, so a DTO built with new has a non-null Name; Create then
        /// overwrites it with the model's value, whatever that is.
        /// </summary>
        public LicenseFeatureDto()
        {
            Name = string.Empty;
        }

        public string ProductSku { get; set; }

        public string RawValue { get; set; }

        public string Name { get; set; }

        public DateTime ActivationTime { get; set; }

        /// <summary>
        /// A null ExpirationTime is copied as it is in both Create and DeepClone.
        /// </summary>
        public DateTime? ExpirationTime { get; set; }

        public static LicenseFeatureDto Create(ProductLicenseFeature feature)
        {
            if (feature == null)
            {
                throw new ArgumentNullException(nameof(feature));
            }

            return new LicenseFeatureDto
            {
                ProductSku = feature.ProductSku,
                RawValue = feature.RawValue,
                Name = feature.Name,
                ActivationTime = feature.ActivationTime,
                ExpirationTime = feature.ExpirationTime,
            };
        }

        /// <summary>
        /// Every member is a string or a date value, so copying them field by field gives an
        /// independent object.
        /// </summary>
        public LicenseFeatureDto DeepClone()
        {
            return new LicenseFeatureDto
            {
                ProductSku = ProductSku,
                RawValue = RawValue,
                Name = Name,
                ActivationTime = ActivationTime,
                ExpirationTime = ExpirationTime,
            };
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
