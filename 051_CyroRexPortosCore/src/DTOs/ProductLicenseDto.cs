/*
 * Serializable snapshot of a product license: the shop id, its features, the activation and
 * expiration times, the last verification time and the verification interval. Create flattens a
 * ProductLicense and each of its features into DTOs. ToModel fills a ProductLicenseData and hands
 * it to the ProductLicense constructor, so the model is built from data and not property by
 * property.
 */
using CyroRex.Portos.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Portos.Core.DTOs
{
    public sealed class ProductLicenseDto
    {
        public uint ShopId { get; set; }

        public List<ProductLicenseFeatureDto> Features { get; set; }

        public DateTime ActivationTime { get; set; }

        public DateTime ExpirationTime { get; set; }

        public DateTime? VerificationTime { get; set; }

        public TimeSpan VerificationInterval { get; set; }


        public static ProductLicenseDto Create(ProductLicense license)
        {
            if (license == null) throw new ArgumentNullException(nameof(license));

            // Each feature goes through ProductLicenseFeatureDto.Create, which throws on a null
            // entry.
            var features = license.Features.Select(ProductLicenseFeatureDto.Create).ToList();

            return new()
            {
                ShopId = license.ShopId,
                Features = features,
                ActivationTime = license.ActivationTime,
                ExpirationTime = license.ExpirationTime,
                VerificationTime = license.VerificationTime,
                VerificationInterval = license.VerificationInterval,
            };
        }


        public ProductLicense ToModel()
        {
            var data = new ProductLicenseData()
            {
                ShopId = ShopId,
                ActivationTime = ActivationTime,
                ExpirationTime = ExpirationTime,
                VerificationTime = VerificationTime,
                VerificationInterval = VerificationInterval,
            };
            // The projection is lazy; AddRange enumerates it, so each feature's ToModel runs at
            // that point.
            var features = Features.Select(i => i.ToModel());
            // The initializer does not set Features, so this adds to the list that
            // ProductLicenseData provides.
            data.Features.AddRange(features);

            return new ProductLicense(data);
        }
    }
}
