/*
 * Builds the 403 problem response for a missing identity. After the fixed fields are set through
 * this(), it adds the exception message and the cash register code whose identity was not found.
 */
using System;

namespace WellaLio.API;

internal sealed class IdentityNotFoundApiProblemDetails
: ApiProblemDetails
{
    public IdentityNotFoundApiProblemDetails()
    {
        Title  = "Identita sa nenašla";
        Code   = ApiErrorCode.IdentityNotFound;
        Status = 403;
        Type   = "https://docs.vendor.example/docs/webapi/apierrorcodes.html#-201-identitynotfound";
    }

    public IdentityNotFoundApiProblemDetails(IdentityNotFoundException ex)
    : this()
    {
        if (ex is null)
            throw new ArgumentNullException(nameof(ex));

        this.Detail          = ex.Message;
        // The cash register code identifies the register for which no identity exists.
        this.CashRegisterCode = ex.CashRegisterCode;
    }

    public string CashRegisterCode { get; set; }
}
