/*
 * Builds the top-level license verification DTO from a result. It converts the storage section,
 * each feature and each alert into its own DTO, and copies the process time.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using CommunityToolkit.Diagnostics;

namespace WellaLio.API.DTOs;

public class LicenseVerificationResultDTO
{
    /// <summary>
    /// A default-constructed instance starts with an empty storage DTO; the result constructor
    /// replaces it.
    /// </summary>
    public LicenseVerificationResultStorageDTO Storage { get; set; } = new();

    public LicenseVerificationResultDTO()
    { }

    public LicenseVerificationResultDTO(LicenseVerificationResult result)
    {
        Guard.IsNotNull(result);

        ProcessTime = result.ProcessTime;
        Storage = new LicenseVerificationResultStorageDTO(result.Storage);
        // A null feature list stays null. Otherwise each feature is converted in order and wrapped
        // in a Collection.
        Features = result.Features != null ? new Collection<LicenseVerificationResultFeatureDTO>(result.Features.Select(i => new LicenseVerificationResultFeatureDTO(i)).ToList()) : null!;

        // Alerts also stays null when the model has none.
        Alerts = result.Alerts?.Select(i => new LicenseVerificationResultAlertDTO(i)).ToArray()!;
    }

    public DateTime ProcessTime { get; set; }

    public Collection<LicenseVerificationResultFeatureDTO> Features { get; set; }

    public LicenseVerificationResultAlertDTO[] Alerts { get; }
}
