/*
 * Holds the problem response for a certificate that was not found, with status 403. The exception
 * constructor reuses the parameterless one for the fixed fields, then adds Detail and the cash
 * register code from the exception.
 */
using System;

namespace WellaLio.API;

internal sealed class CertificateNotFoundApiProblemDetails
: ApiProblemDetails
{
    public CertificateNotFoundApiProblemDetails()
    {
        Title   = "Certifikát sa nenašiel";
        Code    = ApiErrorCode.CertificateNotFound;
        Status  = 403;
        Type    = "https://docs.vendor.example/docs/webapi/apierrorcodes.html#-301-certificatenotfound";
    }

    public CertificateNotFoundApiProblemDetails(CertificateNotFoundException ex)
    : this()
    {
        if (ex is null)
            throw new ArgumentNullException(nameof(ex));

        this.Detail          = ex.Message;
        // The cash register code tells the client which register's certificate lookup failed.
        this.CashRegisterCode = ex.CashRegisterCode;
    }

    public string CashRegisterCode { get; set; }
}
