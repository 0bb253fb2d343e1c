/*
 * 403 response for a certificate that was not found; the exception constructor sets title, code,
 * status and type through this() before the null guard, then takes Detail and the cash register
 * code from the exception.
 */
using CommunityToolkit.Diagnostics;

namespace WellaLio.API.DTOs.ProblemDetails;

public sealed class CertificateNotFoundProblemDetails : ApiProblemDetails
{
    public CertificateNotFoundProblemDetails()
    {
        Title = "Certifikát sa nenašiel";
        Code = ApiErrorCode.CertificateNotFound;
        Status = 403; // Forbidden
        Type = "https://garlelia.cyrorex.sk/docs/webapi/apierrorcodes.html#-301-certificatenotfound";
    }

    public CertificateNotFoundProblemDetails(CertificateNotFoundException ex) : this()
    {
        Guard.IsNotNull(ex, nameof(ex));

        Detail = ex.Message;
        CashRegisterCode = ex.CashRegisterCode;
    }

    public string? CashRegisterCode { get; set; }
}
