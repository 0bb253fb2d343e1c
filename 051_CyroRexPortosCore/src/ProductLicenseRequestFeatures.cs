/*
 * A list of license request features with typed accessors. Each property looks up the feature
 * whose ProductSku equals the property's own name and parses its raw value, giving the type's
 * default when the feature is missing or its raw value is null or empty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core;

public sealed class ProductLicenseRequestFeatures : List<ProductLicenseRequestFeature>
{
    public ProductLicenseRequestFeatures() 
    {
    }

    public ProductLicenseRequestFeatures(IList<ProductLicenseRequestFeature> features)
        : base(features)
    {
    }

    public byte MaxDeviceCount => GetFeatureValueOrDefault(nameof(MaxDeviceCount), f =>
    {
        return f.RawValue is null or "" ? default : MaxDeviceCountFeature.Parse(f.RawValue);
    });

    public IEnumerable<string>? DKPs => GetFeatureValueOrDefault(nameof(DKPs), f =>
    {
        return f.RawValue is null or "" ? default : DkpsFeature.Deserialize(f.RawValue);
    });

    /// <summary>
    /// Returns defaultValue only when no feature matches; otherwise the factory's result is
    /// returned, so the factory decides how an empty raw value is treated.
    /// </summary>
    [return: MaybeNull]
    public TValue GetFeatureValueOrDefault<TValue>(string productSku, Func<ProductLicenseRequestFeature, TValue> featureValueFactory, [AllowNull] TValue defaultValue = default)
    {
        if (featureValueFactory is null)
        {
            throw new ArgumentNullException(nameof(featureValueFactory));
        }

        var feature = GetFeatureOrNull(productSku);

        if (feature is null)
        {
            return defaultValue;
        }

        return featureValueFactory(feature);
    }

    public ProductLicenseRequestFeature? GetFeatureOrNull(string productSku)
    {
        // Comparison is ordinal and the first match wins when several features share a SKU.
        return this.FirstOrDefault(i => StringComparer.Ordinal.Equals(productSku, i.ProductSku));
    }
}
