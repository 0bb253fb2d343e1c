/*
 * Builds the 403 problem response for an invalid time. The exception constructor adds only the
 * message, so no other context is reported beyond the fixed fields.
 */
using System;

namespace WellaLio.API;

internal sealed class InvalidTimeApiProblemDetails
: ApiProblemDetails
{
    public InvalidTimeApiProblemDetails()
    {
        Title   = "Neplatný čas";
        Code    = ApiErrorCode.InvalidTime;
        Status  = 403;
        Type    = "https://docs.vendor.example/docs/webapi/apierrorcodes.html#-102-invalidtime";
    }

    /// <summary>
    /// A null exception is rejected before Detail is read.
    /// </summary>
    public InvalidTimeApiProblemDetails(InvalidTimeException ex)
    : this()
    {
        if (ex is null)
            throw new ArgumentNullException(nameof(ex));

        this.Detail = ex.Message;
    }
}
