/*
 * Converts one licensed feature into a DTO. It copies the SKU, validity flag and version, wraps
 * the validity range, and converts the feature's alerts.
 */
using System.Linq;
using CommunityToolkit.Diagnostics;

namespace WellaLio.API.DTOs;

public sealed class LicenseVerificationResultFeatureDTO
{
    public LicenseVerificationResultFeatureDTO()
    {
    }

    public LicenseVerificationResultFeatureDTO(LicenseVerificationResultFeature feature)
    {
        Guard.IsNotNull(feature);

        Sku = feature.Sku;
        IsValid = feature.IsValid;
        Version = feature.Version;
        // A missing validity range stays null and is not wrapped.
        Validity = feature.Validity != null ? new DateTimeRangeDTO(feature.Validity) : null;
        // A null alert list stays null; otherwise each alert is converted in order into an array.
        Alerts = feature.Alerts?.Select(i => new LicenseVerificationResultAlertDTO(i)).ToArray()!;
    }

    public string Sku { get; set; }

    public bool IsValid { get; set; }

    public string Version { get; set; }

    public DateTimeRangeDTO Validity { get; set; }

    public LicenseVerificationResultAlertDTO[] Alerts { get; set; }
}
