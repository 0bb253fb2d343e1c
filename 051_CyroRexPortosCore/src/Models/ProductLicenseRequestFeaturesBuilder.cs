/*
 * Collects product license request features and builds ProductLicenseRequestFeatures from them,
 * keeping at most one feature per ProductSku. Both Set overloads send each feature through
 * SetFeature, which removes any existing feature with the same SKU (compared ordinally) before
 * adding, so later calls override earlier ones. A collection given to the constructor is kept and
 * changed in place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace CyroRex.Portos.Core.Models
{
    public sealed class ProductLicenseRequestFeaturesBuilder
    {
        private readonly ICollection<ProductLicenseRequestFeature> features;

        public ProductLicenseRequestFeaturesBuilder()
            : this(new Collection<ProductLicenseRequestFeature>())
        {
        }

        public ProductLicenseRequestFeaturesBuilder(ICollection<ProductLicenseRequestFeature> features)
        {
            this.features = features ?? throw new ArgumentNullException(nameof(features));
        }

        public ProductLicenseRequestFeaturesBuilder Set(params ProductLicenseRequestFeature[] features)
        {
            foreach (ProductLicenseRequestFeature feature in features)
            {
                SetFeature(feature);
            }

            return this;
        }

        public ProductLicenseRequestFeaturesBuilder Set(IEnumerable<ProductLicenseRequestFeature> features)
        {
            foreach (ProductLicenseRequestFeature feature in features)
            {
                SetFeature(feature);
            }

            return this;
        }

        /// <summary>
        /// A null entry throws before anything is removed, so features added earlier in the same
        /// Set call stay in the collection.
        /// </summary>
        private void SetFeature(ProductLicenseRequestFeature feature)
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
            ProductLicenseRequestFeature? existingFeature = features.FirstOrDefault(i => StringComparer.Ordinal.Equals(i.ProductSku, productSku));

            if (existingFeature != null)
            {
                features.Remove(existingFeature);
            }
        }

        public ProductLicenseRequestFeatures Build()
        {
            // Keeping the last entry per SKU matters only when the supplied collection already
            // held duplicates. ToList materializes the result.
            return new ProductLicenseRequestFeatures(features.GroupBy(i => i.ProductSku, StringComparer.Ordinal).Select(i => i.Last()).ToList());
        }
    }
}
