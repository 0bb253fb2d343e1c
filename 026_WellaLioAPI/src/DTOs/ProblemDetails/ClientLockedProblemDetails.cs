/*
 * Problem details for a locked client. The default constructor fixes the title,
 * ApiErrorCode.ClientLocked, HTTP 403 and the documentation type. The exception constructor adds
 * the exception message and, when present, the failed registration context.
 */
using System;

namespace WellaLio.API.DTOs.ProblemDetails
{
    public sealed class ClientLockedProblemDetails
        : ApiProblemDetails
    {
        public ClientLockedProblemDetails()
        {
            Title = "Klient je uzamknutý";
            Code = ApiErrorCode.ClientLocked;
            Status = 403;
            Type = $"https://garlelia.cyrorex.sk/docs/webapi/apierrorcodes.html#-101-clientlocked";
        }

        public ClientLockedProblemDetails(ClientLockedException ex)
            : this()
        {
            if (ex is null)
                throw new ArgumentNullException(nameof(ex));

            Detail = ex.Message;
            // Registration stays null when the exception carries none, so the DTO constructor is
            // never handed null.
            Registration = ex.Registration is not null
                ? new FailedRegisterResultContextDTO(ex.Registration)
                : null;
        }

        public FailedRegisterResultContextDTO? Registration { get; set; }
    }
}
