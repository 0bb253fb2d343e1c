/*
 * Turns a CertificateException into a 403 problem response. The parameterless constructor sets the
 * fixed title, error code, status and type, and the exception constructor chains to it before
 * adding the message and the cash register code.
 */
using System;

namespace WellaLio.API;

internal sealed class CertificateApiProblemDetails
: ApiProblemDetails
{
    public CertificateApiProblemDetails()
    {
        Title   = "Chyba certifikátu";
        Code    = ApiErrorCode.CertificateError;
        Status  = 403;
        Type    = "https://docs.vendor.example/docs/webapi/apierrorcodes.html#-300-certificateerror";
    }

    public CertificateApiProblemDetails(CertificateException ex)
    : this()
    {
        if (ex is null)
            throw new ArgumentNullException(nameof(ex));

        // The exception message becomes Detail, so the client receives the same text that was
        // thrown.
        this.Detail          = ex.Message;
        this.CashRegisterCode = ex.CashRegisterCode;
    }

    public string CashRegisterCode { get; set; }
}
