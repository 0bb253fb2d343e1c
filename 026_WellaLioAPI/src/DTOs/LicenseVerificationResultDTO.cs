using System;
using System.Collections.ObjectModel;
using System.Collections.Immutable;
using System.Linq;
using CommunityToolkit.Diagnostics;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

/// <summary>
/// Transfer form of a license verification result; Storage starts as an empty object, so it is
/// never null after the parameterless constructor.
/// </summary>
public class LicenseVerificationResultDTO
{
    /// <summary>
    /// Gets the storage.
    /// </summary>
    /// <value>
    /// The storage.
    /// </value>
    public LicenseVerificationResultStorageDTO Storage { get; set; } = new();

    /// <summary>
    /// Initializes a new instance of the <see cref="LicenseVerificationResultDTO"/> class.
    /// </summary>
    public LicenseVerificationResultDTO()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LicenseVerificationResultDTO"/> class.
    /// </summary>
    /// <param name="result">The result.</param>
    /// <exception cref="ArgumentNullException">The <see cref="result"/> could not be null.</exception>
    public LicenseVerificationResultDTO(LicenseVerificationResult result)
    {
        // Throws ArgumentNullException before any member is read.
        Guard.IsNotNull(result, nameof(result));

        ProcessTime = result.ProcessTime;
        // The storage DTO constructor receives result.Storage without a null check here.
        Storage = new(result.Storage);
        // Null features stay null so that "no features" is kept apart from an empty collection.
        Features = result.Features != null
            ? new(result.Features.Select(i => new LicenseVerificationResultFeatureDTO(i)).ToList())
            : null;
        // Alerts has no setter, so only this constructor fills it; after the parameterless
        // constructor it stays null.
        Alerts = result.Alerts?.Select(i => new LicenseVerificationResultAlertDTO(i)).ToArray();
    }

    /// <summary>
    /// Gets the process time.
    /// </summary>
    /// <value>
    /// The process time.
    /// </value>
    public DateTime ProcessTime { get; set; }

    /// <summary>
    /// Gets the features.
    /// </summary>
    /// <value>
    /// The features.
    /// </value>
    /// <remarks>
    /// The result could contain features only if the authorization returns <em>success</em> status.
    /// Features with different SKU can have a different version and validity interval.
    /// </remarks>
    public Collection<LicenseVerificationResultFeatureDTO> Features { get; set; }

    /// <summary>
    /// Gets the alerts.
    /// </summary>
    /// <value>
    /// The alerts.
    /// </value>
    /// <remarks>
    /// Alerts for the master license and for sub-licenses can be present in the result concomitantly.
    /// </remarks>
    public LicenseVerificationResultAlertDTO[] Alerts { get; }

    /// <summary>
    /// Converts this instance to the <see cref="LicenseVerificationResult"/>.
    /// </summary>
    /// <returns></returns>
    public LicenseVerificationResult ToLicenseVerificationResult()
    {
        // Storage is converted without a null check, so setting it to null makes this call throw.
        var storage = Storage.ToLicenseVerificationResultStorage();

        // Features are materialised into a list first, so the collection wraps a fresh list
        // instead of a lazy query.
        var features = Features?.Select(feature => feature.ToLicenseVerificationResultFeature()).ToList();
        Collection<LicenseVerificationResultFeature> featuresCollection = features != null
            ? new(features)
            : null;

        // Null alerts remain null instead of becoming an empty list.
        var alerts = Alerts?.Select(alert => alert.ToLicenseVerificationResultAlert()).ToImmutableList();

        return new(ProcessTime, storage, featuresCollection,
            alerts);
    }
}
