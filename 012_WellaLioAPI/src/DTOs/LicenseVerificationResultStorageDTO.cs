/*
 * Converts the storage part of a license check into a DTO. It copies the validity and warranty
 * flags, wraps the warranty date range, and converts any alerts.
 */
using System.Linq;
using CommunityToolkit.Diagnostics;

namespace WellaLio.API.DTOs;

public sealed class LicenseVerificationResultStorageDTO
{
    public LicenseVerificationResultStorageDTO()
    { }

    public LicenseVerificationResultStorageDTO(LicenseVerificationResultStorage storage)
    {
        Guard.IsNotNull(storage);

        IsValid = storage.IsValid;
        IsInCustomerWarranty = storage.IsInCustomerWarranty;
        // A null warranty range stays null instead of being passed to the range DTO constructor.
        CustomerWarranty = storage.CustomerWarranty is null ? null : new DateTimeRangeDTO(storage.CustomerWarranty);
        // Alerts are converted in their original order, or left null when the model has none.
        Alerts = storage.Alerts?.Select(i => new LicenseVerificationResultAlertDTO(i)).ToArray()!;
    }

    public bool IsValid { get; set; }

    [System.Diagnostics.CodeAnalysis.MemberNotNullWhen(returnValue: true, nameof(CustomerWarranty))]
    public bool? IsInCustomerWarranty { get; set; }

    public DateTimeRangeDTO CustomerWarranty { get; set; }

    public LicenseVerificationResultAlertDTO[] Alerts { get; }
}
