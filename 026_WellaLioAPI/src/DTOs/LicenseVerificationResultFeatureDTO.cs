using System;
using System.Collections.Immutable;
using System.Linq;
using CommunityToolkit.Diagnostics;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

/// <summary>
/// Represents the data transfer object of the <see cref="LicenseVerificationResultFeature"/>.
/// </summary>
public sealed class LicenseVerificationResultFeatureDTO
{
    /// <summary>
    /// Initializes a new instance of the <see cref="LicenseVerificationResultFeatureDTO"/> class.
    /// </summary>
    public LicenseVerificationResultFeatureDTO()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LicenseVerificationResultFeatureDTO"/> class.
    /// </summary>
    /// <param name="feature">The feature.</param>
    /// <exception cref="ArgumentNullException">The <see cref="feature"/> could not be null.</exception>
    public LicenseVerificationResultFeatureDTO(LicenseVerificationResultFeature feature)
    {
        // Throws ArgumentNullException before any member is read.
        Guard.IsNotNull(feature, nameof(feature));

        Sku = feature.Sku;
        IsValid = feature.IsValid;
        Version = feature.Version;
        // A missing validity stays null; the range DTO constructor is never given null.
        Validity = feature.Validity != null ? new(feature.Validity) : null;
        // Alerts are copied into a new array and are null when the source has none.
        Alerts = feature.Alerts?.Select(i => new LicenseVerificationResultAlertDTO(i)).ToArray();
    }

    /// <summary>
    /// Gets the stock keeping unit.
    /// </summary>
    /// <value>
    /// The stock keeping unit.
    /// </value>
    public string Sku { get; set; }

    /// <summary>
    ///   Gets a value indicating whether this feature is valid.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is valid; otherwise, <c>false</c>.
    /// </value>
    /// <remarks>
    ///   A feature can have a new version published, the last valid version received earlier would be returned when the
    ///   offline license is validated.
    ///   In that case, this property returns <see langword="false" />,
    ///   the report <see cref="LicenseVerificationResultAlertType.NewVersionPublished" /> alert, and the last valid
    ///   version in the <see cref="Version" />.
    ///   A feature can have expired validity also. In that case, this property returns <see langword="false" />,
    ///   the <see cref="LicenseVerificationResultAlertType.Expired" /> alert,
    ///   and the <see cref="Validity" /> property value indicates the period in which was the feature valid.
    /// </remarks>
    public bool IsValid { get; set; }

    /// <summary>
    /// Gets the version.
    /// </summary>
    /// <value>
    /// The version.
    /// </value>
    public string Version { get; set; }

    /// <summary>
    /// Gets the validity.
    /// </summary>
    /// <value>
    /// The validity.
    /// </value>
    public DateTimeRangeDTO Validity { get; set; }

    /// <summary>
    /// Gets the alerts.
    /// </summary>
    /// <value>
    /// The alerts.
    /// </value>
    /// <remarks>
    /// The <see cref="IsValid"/> property returns <see langword="false"/> for the feature which has any of <see cref="Alerts"/> defined.
    /// </remarks>
    public LicenseVerificationResultAlertDTO[] Alerts { get; set; }

    /// <summary>
    /// Converts this instance to the <see cref="LicenseVerificationResultFeature"/>.
    /// </summary>
    /// <returns></returns>
    public LicenseVerificationResultFeature ToLicenseVerificationResultFeature()
    {
        // A null validity is passed on as null to the domain feature.
        var validity = Validity?.ToDateTimeRange();

        var alerts = Alerts?
            .Select(alert => alert.ToLicenseVerificationResultAlert())
            .ToImmutableList();

        // IsValid is copied as is; it is not recomputed from the alerts.
        return new(Sku, IsValid, Version, validity, alerts);
    }
}
