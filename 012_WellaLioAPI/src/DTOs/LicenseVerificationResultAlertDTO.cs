/*
 * Converts a license alert into a DTO. It copies the type, message, and the optional code and
 * priority, and wraps the call to action when there is one.
 */
using CommunityToolkit.Diagnostics;

namespace WellaLio.API.DTOs;

public sealed class LicenseVerificationResultAlertDTO
{
    public LicenseVerificationResultAlertDTO()
    { }

    public LicenseVerificationResultAlertDTO(LicenseVerificationResultAlert alert)
    {
        Guard.IsNotNull(alert);

        Type = alert.Type;
        Message = alert.Message;
        Code = alert.Code;
        Priority = alert.Priority;
        // A missing call to action stays null instead of reaching the nested constructor, whose
        // guard would throw.
        CallToAction = alert.CallToAction != null ? new LicenseVerificationResultAlertCallToActionDTO(alert.CallToAction) : null;
    }

    public LicenseVerificationResultAlertType Type { get; set; }

    public string Message { get; set; }

    public int? Code { get; set; }

    public int? Priority { get; set; }

    public LicenseVerificationResultAlertCallToActionDTO CallToAction { get; set; }
}
