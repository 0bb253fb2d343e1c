/*
 * Builds the 403 problem response for a locked client. Along with the message, it carries the
 * failed registration context when the exception has one, converted into its DTO form.
 */
using System;
using WellaLio.API.DTOs;

namespace WellaLio.API;

internal sealed class ClientLockedApiProblemDetails
: ApiProblemDetails
{
    public ClientLockedApiProblemDetails()
    {
        Title  = "Klient je uzamknutý";
        Code   = ApiErrorCode.ClientLocked;
        Status = 403;
        Type   = "https://docs.vendor.example/docs/webapi/apierrorcodes.html#-101-clientlocked";
    }

    public ClientLockedApiProblemDetails(ClientLockedException ex)
    : this()
    {
        if (ex is null)
            throw new ArgumentNullException(nameof(ex));

        Detail = ex.Message;
        // When the exception has no registration, the property stays null; passing null to the DTO
        // constructor would throw ArgumentNullException instead.
        Registration = ex.Registration is null ? null : new FailedRegisterResultContextDTO(ex.Registration);
    }

    public FailedRegisterResultContextDTO? Registration { get; set; }
}
