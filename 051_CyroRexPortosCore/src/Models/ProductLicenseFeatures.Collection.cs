/*
 * Holds a fixed set of license features and finds them by product SKU with ordinal, case-sensitive
 * matching. The raw-value accessors and HasFeature all go through TryGetValue and
 * GetFeatureOrNull. MaxDeviceCount and DKPs wrap a found feature in a typed class and fall back to
 * a default when it is absent. Equality and hashing ignore the order of the features.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CyroRex.Collections.Comparers;

namespace CyroRex.Portos.Core.Models
{
    public sealed class ProductLicenseFeatures : IReadOnlyCollection<ProductLicenseFeature>, IEquatable<ProductLicenseFeatures>
    {
        /// <summary>
        /// Compares features regardless of order, so the same features in a different order are
        /// equal and hash alike.
        /// </summary>
        private static readonly CollectionComparer<ProductLicenseFeature> featuresComparer =
            new(CollectionOrderComparision.Irrespective);

        private readonly IReadOnlyCollection<ProductLicenseFeature> features;


        public ProductLicenseFeatures()
            : this(Enumerable.Empty<ProductLicenseFeature>())
        {
        }

        public ProductLicenseFeatures(IEnumerable<ProductLicenseFeature> features)
        {
            if (features is null)
                throw new ArgumentNullException(nameof(features));

            // Copies the input into a new list, so later changes to the source sequence do not
            // reach this instance.
            this.features = new List<ProductLicenseFeature>(features).AsReadOnly();
        }


        /// <inheritdoc />
        int IReadOnlyCollection<ProductLicenseFeature>.Count => this.features.Count;

        /// <summary>
        /// Wraps the feature with SKU "MaxDeviceCount" and converts its raw value; with no such
        /// feature the result is 0.
        /// </summary>
        public byte MaxDeviceCount =>
            this.GetFeatureOrNull("MaxDeviceCount", f => new MaxDeviceCountFeature(f))?.GetValue() ?? 0;

        /// <summary>
        /// Same pattern for the "DKPs" feature, falling back to the shared ProductLicenseDkps.Empty
        /// instance.
        /// </summary>
        public ProductLicenseDkps DKPs =>
            this.GetFeatureOrNull("DKPs", f => new DkpsFeature(f))?.GetValue() ?? ProductLicenseDkps.Empty;


        [SuppressMessage("Design", "CA1062:Validate arguments of public methods")]
        public ProductLicenseFeature? GetFeatureOrNull(string productSku)
        {
            // Linear scan; if several features share a SKU, only the first in construction order
            // is ever returned.
            return this.features.FirstOrDefault(i => StringComparer.Ordinal.Equals(productSku, i.ProductSku));
        }

        [SuppressMessage("Design", "CA1062:Validate arguments of public methods")]
        public bool HasFeature(string productSku)
        {
            // True whenever a feature with the SKU exists, even if its raw value is null.
            return this.TryGetValue(productSku, out _);
        }


        [SuppressMessage("Design", "CA1062:Validate arguments of public methods")]
        public ProductLicenseFeature GetFeature(string productSku)
        {
            var feature = this.GetFeatureOrNull(productSku);
            // Throws with the SKU in the message instead of returning null.
            if (feature is null)
                throw new InvalidOperationException($"Feature '{productSku}' was not found.");

            return feature;
        }


        [SuppressMessage("Design", "CA1062:Validate arguments of public methods")]
        public bool TryGetValue(string productSku, [MaybeNullWhen(true)] out string? value)
        {
            var feature = this.GetFeatureOrNull(productSku);
            if (feature is not null)
            {
                // Can be null even though the method returns true, hence MaybeNullWhen(true) on
                // the out value.
                value = feature.RawValue;
                return true;
            }
            else
            {
                value = null;
                return false;
            }
        }


        [SuppressMessage("Design", "CA1062:Validate arguments of public methods")]
        public string? GetValueOrNull(string productSku)
        {
            if (this.TryGetValue(productSku, out string? value))
                return value;

            // Null covers both a missing feature and one whose raw value is null; TryGetValue
            // tells these apart.
            return null;
        }


        [SuppressMessage("Design", "CA1062:Validate arguments of public methods")]
        public T GetValueOrDefault<T>(string productSku, Func<string?, T> valueConverter, [MaybeNull] T defaultValue = default(T))
        {
            // The converter runs only when the feature exists and may then receive null;
            // defaultValue is used only when the SKU is absent.
            if (this.TryGetValue(productSku, out string? value))
                return valueConverter(value);

            return defaultValue;
        }


        public TFeature? GetFeatureOrNull<TFeature>(string productSku, Func<ProductLicenseFeature, TFeature> featureFactory)
            where TFeature : ProductLicenseFeature
        {
            // Checked before the lookup, so a null factory throws even when the SKU is missing.
            if (featureFactory is null)
                throw new ArgumentNullException(nameof(featureFactory));

            var feature = this.GetFeatureOrNull(productSku);
            if (feature is null)
                return null;

            if (featureFactory is TFeature result)
                return result;
            else
                return featureFactory(feature);
        }


        /// <inheritdoc />
        public IEnumerator<ProductLicenseFeature> GetEnumerator() => this.features.GetEnumerator();

        /// <inheritdoc />
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => ((System.Collections.IEnumerable)this.features).GetEnumerator();


        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Hashes the inner list while Equals passes the collections themselves; both enumerate
            // the same features, so hash and equality agree.
            return featuresComparer.GetHashCode(this.features);
        }

        /// <inheritdoc />
        public override bool Equals(object? obj)
        {
            return this.Equals(obj as ProductLicenseFeatures);
        }

        /// <inheritdoc />
        public bool Equals(ProductLicenseFeatures? other)
        {
            return Equals(this, other);
        }


        /// <summary>
        /// Determines whether the specified objects are equal.
        /// </summary>
        /// <param name="first">The first object to compare.</param>
        /// <param name="second">The second object to compare.</param>
        /// <returns><see langword="true" /> if the objects are considered equal, <see langword="false" /> otherwise. If both objects are <see langword="null" />, the value <see langword="true" /> is returned.</returns>
        /// <seealso cref="object.Equals(object, object)"/>
        [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "Designed to gracefully handle null values.")]
        public static bool Equals(ProductLicenseFeatures? first, ProductLicenseFeatures? second)
        {
            if (ReferenceEquals(first, second))
                return true;

            if ((first is null) || (second is null))
                return false;

            return featuresComparer.Equals(first, second);
        }
    }
}
