using System;
using CommunityToolkit.Diagnostics;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

/// <summary>
/// Represents data transfer object of <see cref="LicenseVerificationResultAlert"/>
/// </summary>
public sealed class LicenseVerificationResultAlertDTO
{
    /// <summary>
    /// Initializes a new instance of the <see cref="LicenseVerificationResultAlertDTO" /> class.
    /// </summary>
    /// <remarks>This constructor is required to use specification pattern parameters deserialization.</remarks>
    public LicenseVerificationResultAlertDTO()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LicenseVerificationResultAlertDTO"/> class.
    /// </summary>
    /// <param name="alert">The alert.</param>
    /// <exception cref="ArgumentNullException">The <see cref="alert"/> could not be null.</exception>
    public LicenseVerificationResultAlertDTO(LicenseVerificationResultAlert alert)
    {
        // Throws ArgumentNullException before any member is read.
        Guard.IsNotNull(alert, nameof(alert));

        Type = alert.Type;
        Message = alert.Message;
        Code = alert.Code;
        Priority = alert.Priority;
        // A missing call to action stays null; the nested DTO constructor would throw if given
        // null.
        CallToAction = alert.CallToAction != null ? new(alert.CallToAction) : null;
    }

    /// <summary>
    /// Gets the type.
    /// </summary>
    /// <value>
    /// The type.
    /// </value>
    public LicenseVerificationResultAlertType Type { get; set; }

    /// <summary>
    /// Gets the message.
    /// </summary>
    /// <value>
    /// The message.
    /// </value>
    /// <remarks>
    /// The alert message describes potential cause of the alert.
    /// The message could also contain a complete description and guidelines how to solve alert
    /// reason on behalf of the customer.
    /// </remarks>
    public string Message { get; set; }

    /// <summary>
    /// Gets the code.
    /// </summary>
    /// <value>
    /// The code.
    /// </value>
    /// <remarks>
    /// The alert code is an optional unique numeric value for an alert, which could
    /// be also not unique for multiple tenant features. Multiple features could
    /// report the same alert code if the alert reason is equal.
    /// E.g. license has expired.
    /// Alert codes are in a range of integer number. Integers from interval [-32768, 0] are
    /// reserved for .NET and WellaLio by convention.
    /// </remarks>
    public int? Code { get; set; }

    /// <summary>
    /// Gets the priority.
    /// </summary>
    /// <value>
    /// The priority.
    /// </value>
    public int? Priority { get; set; }

    /// <summary>
    /// Gets the call to action.
    /// </summary>
    /// <value>
    /// The call to action.
    /// </value>
    public LicenseVerificationResultAlertCallToActionDTO CallToAction { get; set; }

    /// <summary>
    /// Converts this instance to the <see cref="LicenseVerificationResultAlert"/>.
    /// </summary>
    /// <returns></returns>
    public LicenseVerificationResultAlert ToLicenseVerificationResultAlert()
    {
        // A null call to action is passed on as null instead of being converted.
        var callToAction = CallToAction?.ToLicenseVerificationResultAlertCallToAction();

        return new(Type, Message, Code, Priority, callToAction);
    }
}
