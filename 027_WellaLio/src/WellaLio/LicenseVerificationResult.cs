using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using App.Device;
using CommunityToolkit.Diagnostics;

namespace WellaLio;

/// <summary>
/// Represents the result of the license verification.
/// </summary>
public sealed class LicenseVerificationResult
{
    private readonly DateTime processTime;
    private readonly LicenseVerificationResultStorage storage;
    private readonly IReadOnlyCollection<LicenseVerificationResultFeature>? features;
    private readonly IImmutableList<LicenseVerificationResultAlert>? alerts;

    /// <summary>
    /// Initializes a new instance of the <see cref="LicenseVerificationResult"/> class.
    /// </summary>
    /// <param name="processTime">The date and time (UTC) of verification processing.</param>
    /// <param name="storage">The result of the garleLia storage verification.</param>
    /// <param name="features">The collection of features verification results.</param>
    /// <param name="alerts">The collection of global alerts.</param>
    public LicenseVerificationResult(DateTime processTime, LicenseVerificationResultStorage storage, IReadOnlyCollection<LicenseVerificationResultFeature>? features, IImmutableList<LicenseVerificationResultAlert>? alerts)
    {
        // storage must not be null, because IsValid reads Storage.IsValid without a check.
        this.processTime = processTime;
        this.storage = storage;
        this.features = features;
        this.alerts = alerts;
    }

    /// <summary>
    /// Takes the record's references as they are, without copying the collections.
    /// </summary>
    internal LicenseVerificationResult(LicenseVerificationRecord result)
    {
        Guard.IsNotNull(result);

        this.processTime = result.ProcessTime;
        this.storage = result.Storage;
        this.features = result.Features;
        this.alerts = result.Alerts;
    }

    /// <summary>
    /// Gets the date and time (UTC) of verification processing.
    /// </summary>
    public DateTime ProcessTime
    {
        get { return this.processTime; }
    }

    /// <summary>
    /// Gets the result of the garleLia storage verification.
    /// </summary>
    public LicenseVerificationResultStorage Storage
    {
        get { return this.storage; }
    }

    /// <summary>
    /// Gets the collection of features verification results.
    /// </summary>
    public IReadOnlyCollection<LicenseVerificationResultFeature>? Features
    {
        get { return this.features; }
    }

    /// <summary>
    /// Gets the collection of global alerts.
    /// </summary>
    public IImmutableList<LicenseVerificationResultAlert>? Alerts
    {
        get { return this.alerts; }
    }

    /// <summary>
    /// Determines whether the result contains no references to license errors.
    /// </summary>
    public Boolean IsValid()
    {
        // Storage is checked first. Null Features or an empty collection count as valid, because
        // All on an empty sequence is true.
        if (!this.Storage.IsValid)
        {
            return false;
        }

        if (this.Features is not null)
        {
            return this.Features.All(m => m.IsValid);
        }

        return true;
    }


    /// <summary>
    /// Valid storage with its other fields left at default, one GarleLia feature, no alerts, and the
    /// current UTC time as ProcessTime.
    /// </summary>
    internal static LicenseVerificationResult CreateValid()
    {
        var processTime = DateTime.UtcNow;
        var storageResult = new LicenseVerificationResultStorage(
            true,
            default,
            default,
            default
        );
        var features = new List<LicenseVerificationResultFeature>
        {
            new LicenseVerificationResultFeature(
                LicenseFeatureSku.GarleLia,
                true,
                Constants.PPEKK.Version,
                default,
                default
            )
        };

        var result = new LicenseVerificationResult(processTime, storageResult, features, default);
        return result;
    }
}
