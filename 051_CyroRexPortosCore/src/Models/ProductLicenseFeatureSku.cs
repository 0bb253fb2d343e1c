/*
 * Wraps a feature SKU string that must match a dotted-segment pattern, checked when the value is
 * constructed. Equality and hashing both use ordinal string comparison, and Create builds a value
 * by joining non-empty pieces with dots.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace CyroRex.Portos.Core.Models;

public struct ProductLicenseFeatureSku : IEquatable<ProductLicenseFeatureSku>
{
    /// <summary>
    /// Requires one or more dot-separated segments whose first character is not a digit; empty
    /// segments and leading or trailing dots fail.
    /// </summary>
    public static readonly string RegexPattern = "^[a-zA-Z-_]+[a-zA-Z0-9-_]*(\\.[a-zA-Z-_]+[a-zA-Z0-9-_]*)*$";

    public static readonly StringComparer Comparer = StringComparer.Ordinal;

    public ProductLicenseFeatureSku(string sku)
    {
        if (!IsValid(sku))
        {
            // A null sku never reaches here, since Regex.IsMatch throws ArgumentNullException
            // first.
            throw new FormatException();
        }

        Value = sku;
    }

    /// <summary>
    /// Null for default(ProductLicenseFeatureSku), which skips the constructor check.
    /// </summary>
    public string Value { get; }

    public static bool IsValid(string sku) => Regex.IsMatch(sku, RegexPattern);

    public override bool Equals(object obj)
    {
        if (obj is ProductLicenseFeatureSku sku)
        {
            return Equals(sku);
        }

        return false;
    }

    public bool Equals(ProductLicenseFeatureSku other) => Equals(this, other);

    public static bool Equals(ProductLicenseFeatureSku left, ProductLicenseFeatureSku right) => Comparer.Equals(left.Value, right.Value);

    public override int GetHashCode()
    {
        var hashCode = new HashCode();
        hashCode.Add(Value, Comparer);
        return hashCode.ToHashCode();
    }

    public static implicit operator string(ProductLicenseFeatureSku sku) => sku.Value;

    public static bool operator ==(ProductLicenseFeatureSku left, ProductLicenseFeatureSku right) => Equals(left, right);

    public static bool operator !=(ProductLicenseFeatureSku left, ProductLicenseFeatureSku right) => !Equals(left, right);

    public override string ToString() => Value;


    public static ProductLicenseFeatureSku Create(string prefix, params string[] parts)
    {
        // Create("Core", "", "Export") keeps "Core" and "Export", giving "Core.Export"; if every
        // piece is null or empty the joined value is "", which fails IsValid and throws
        // FormatException.
        parts = Enumerable.Empty<string>().Concat(new[] { prefix }).Concat(parts).Where(i => !string.IsNullOrEmpty(i)).ToArray();
        var skuValue = string.Join(".", parts);
        return new ProductLicenseFeatureSku(skuValue);
    }
}
