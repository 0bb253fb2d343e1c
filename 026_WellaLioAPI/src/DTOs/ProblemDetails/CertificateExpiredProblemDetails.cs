/*
 * 403 response for an expired certificate; the exception constructor runs the defaults first, then
 * Guard throws ArgumentNullException on a null exception before Detail and CashRegisterCode are
 * copied from it.
 */
using CommunityToolkit.Diagnostics;

namespace WellaLio.API.DTOs.ProblemDetails;

public sealed class CertificateExpiredProblemDetails : ApiProblemDetails
{
    public CertificateExpiredProblemDetails()
    {
        Title = "Certifikát exspiroval";
        Code = ApiErrorCode.CertificateExpired;
        Status = 403; // Forbidden
        Type = "https://garlelia.cyrorex.sk/docs/webapi/apierrorcodes.html#-302-certificateexpired";
    }

    public CertificateExpiredProblemDetails(CertificateExpiredException ex) : this()
    {
        Guard.IsNotNull(ex, nameof(ex));

        Detail = ex.Message;
        CashRegisterCode = ex.CashRegisterCode;
    }

    public string? CashRegisterCode { get; set; }
}
