/*
 * Pairs an optional string value with a required Version; both are set once in the constructor and
 * never change.
 */
using System;
using CommunityToolkit.Diagnostics;

namespace VatRates;

internal sealed class ProviderVersion
{
    internal ProviderVersion(String? Value, Version version)
    {
        // Throws ArgumentNullException for a null version; a null Value is accepted and kept.
        Guard.IsNotNull(version);

        this.Value = Value;
        this.Version = version;
    }

    public String? Value { get; }

    public Version Version { get; }
}
