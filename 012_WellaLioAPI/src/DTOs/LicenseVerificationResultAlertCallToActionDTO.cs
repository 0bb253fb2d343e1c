/*
 * Copies an alert's call-to-action name and URL into a DTO. Guard.IsNotNull throws when the source
 * is null, and the empty constructor leaves both members unset.
 */
using System;
using CommunityToolkit.Diagnostics;

namespace WellaLio.API.DTOs;

public sealed class LicenseVerificationResultAlertCallToActionDTO
{
    public LicenseVerificationResultAlertCallToActionDTO()
    { }

    public LicenseVerificationResultAlertCallToActionDTO(LicenseVerificationResultAlertCallToAction callToAction)
    {
        Guard.IsNotNull(callToAction);

        Name = callToAction.Name;
        Url = callToAction.Url;
    }

    public string Name { get; set; }

    public Uri Url { get; set; }
}
