using System;

namespace App.Device;

/// <summary>
/// A licensed feature a verification asks for, by SKU and version.
/// </summary>
internal sealed class FeatureRequest
{
    public FeatureRequest(string sku, string version)
    {
        Sku = sku ?? throw new ArgumentNullException(nameof(sku));
        Version = version;
    }

    public string Sku { get; }

    public string Version { get; }
}
