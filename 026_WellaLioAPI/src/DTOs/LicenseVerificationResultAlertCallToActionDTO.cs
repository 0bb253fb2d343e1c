using System;
using CommunityToolkit.Diagnostics;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

/// <summary>
/// Represents the data transfer object of <see cref="LicenseVerificationResultAlertCallToAction"/>.
/// </summary>
public sealed class LicenseVerificationResultAlertCallToActionDTO
{
    /// <summary>
    /// Initializes a new instance of the <see cref="LicenseVerificationResultAlertCallToActionDTO" /> class.
    /// </summary>
    /// <remarks>This constructor is required to use specification pattern parameters deserialization.</remarks>
    public LicenseVerificationResultAlertCallToActionDTO()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LicenseVerificationResultAlertCallToActionDTO"/> class.
    /// </summary>
    /// <param name="callToAction">The call to action.</param>
    /// <exception cref="ArgumentNullException">The <see cref="callToAction"/> could not be null.</exception>
    public LicenseVerificationResultAlertCallToActionDTO(LicenseVerificationResultAlertCallToAction callToAction)
    {
        // Throws ArgumentNullException before any member is read.
        Guard.IsNotNull(callToAction, nameof(callToAction));

        Name = callToAction.Name;
        // The Uri instance is shared with the source, not copied.
        Url = callToAction.Url;
    }

    /// <summary>
    ///   Gets the name.
    /// </summary>
    /// <value>
    /// The name.
    /// </value>
    public string Name { get; set; }

    /// <summary>
    /// Gets the URL.
    /// </summary>
    /// <value>
    /// The URL.
    /// </value>
    public Uri Url { get; set; }

    /// <summary>
    /// Converts this instance to the <see cref="LicenseVerificationResultAlertCallToAction"/>.
    /// </summary>
    /// <returns></returns>
    public LicenseVerificationResultAlertCallToAction ToLicenseVerificationResultAlertCallToAction()
        => new LicenseVerificationResultAlertCallToAction(Name, Url);
}
