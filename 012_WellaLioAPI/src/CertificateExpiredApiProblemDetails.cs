/*
 * Builds the 403 problem response for an expired certificate. Chaining to this() fixes the title,
 * code, status and type first, and then the exception's message and cash register code are copied
 * on top.
 */
using System;

namespace WellaLio.API;

internal sealed class CertificateExpiredApiProblemDetails
: ApiProblemDetails
{
    public CertificateExpiredApiProblemDetails()
    {
        Title  = "Certifikát exspiroval";
        Code   = ApiErrorCode.CertificateExpired;
        Status = 403;
        Type   = "https://docs.vendor.example/docs/webapi/apierrorcodes.html#-302-certificateexpired";
    }

    public CertificateExpiredApiProblemDetails(CertificateExpiredException ex)
    : this()
    {
        // A null exception is rejected before any field is read from it.
        if (ex is null)
            throw new ArgumentNullException(nameof(ex));

        this.Detail          = ex.Message;
        this.CashRegisterCode = ex.CashRegisterCode;
    }

    public string CashRegisterCode { get; set; }
}
