/*
 * Collects product license features keyed by ProductSku and builds a ProductLicenseFeatures set
 * from them. Every setter goes through SetFeature, which first removes any feature with the same
 * SKU, so the last feature set for a SKU wins. The collection passed to the constructor is used as
 * it is, so the builder adds to and removes from the caller's collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace CyroRex.Portos.Core.Models
{
    public sealed class ProductLicenseFeaturesBuilder
    {
        private readonly ICollection<ProductLicenseFeature> features;

        public ProductLicenseFeaturesBuilder()
            : this(new Collection<ProductLicenseFeature>())
        {
        }

        public ProductLicenseFeaturesBuilder(ICollection<ProductLicenseFeature> features)
        {
            this.features = features ?? throw new ArgumentNullException(nameof(features));
        }

        public ProductLicenseFeaturesBuilder Set(params ProductLicenseFeature[] features)
        {
            foreach (ProductLicenseFeature feature in features)
            {
                SetFeature(feature);
            }

            return this;
        }

        public ProductLicenseFeaturesBuilder Set(IEnumerable<ProductLicenseFeature> features)
        {
            foreach (ProductLicenseFeature feature in features)
            {
                SetFeature(feature);
            }

            return this;
        }

        public ProductLicenseFeaturesBuilder SetMaxDeviceCount(byte count, DateTime activationTime, DateTime? expirationTime = null)
        {
            var feature = new MaxDeviceCountFeature(count, activationTime, expirationTime);

            SetFeature(feature);

            return this;
        }

        public ProductLicenseFeaturesBuilder SetDKPs(IEnumerable<string> dkps, DateTime activationTime, DateTime? expirationTime = null)
        {
            var feature = new DkpsFeature(dkps, activationTime, expirationTime);

            SetFeature(feature);

            return this;
        }

        /// <summary>
        /// Example: calling Set with feature X and then feature Y with an equal ProductSku leaves
        /// only Y in the collection. SKUs are compared ordinally, so SKUs that differ only in case
        /// count as different.
        /// </summary>
        private void SetFeature(ProductLicenseFeature feature)
        {
            if (feature == null)
            {
                throw new ArgumentNullException(nameof(feature));
            }

            RemoveFeature(feature.ProductSku);

            features.Add(feature);
        }

        private void RemoveFeature(string productSku)
        {
            ProductLicenseFeature? existingFeature = features.FirstOrDefault(i => StringComparer.Ordinal.Equals(i.ProductSku, productSku));

            if (existingFeature != null)
            {
                features.Remove(existingFeature);
            }
        }

        public ProductLicenseFeatures Build()
        {
            // Grouping by SKU and keeping the last entry of each group also handles duplicates
            // already present in a collection given to the constructor, where the newest-added
            // entry for each SKU wins.
            return new ProductLicenseFeatures(features.GroupBy(i => i.ProductSku, StringComparer.Ordinal).Select(i => i.Last()));
        }
    }
}
