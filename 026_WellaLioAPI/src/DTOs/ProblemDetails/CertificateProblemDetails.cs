/*
 * General 403 certificate-error response; the parameterless constructor sets the defaults, and the
 * exception overload adds the message as Detail and the cash register code, rejecting a null
 * exception.
 */
using CommunityToolkit.Diagnostics;

namespace WellaLio.API.DTOs.ProblemDetails;

public sealed class CertificateProblemDetails : ApiProblemDetails
{
    public CertificateProblemDetails()
    {
        Title = "Chyba certifikátu";
        Code = ApiErrorCode.CertificateError;
        Status = 403; // Forbidden
        Type = "https://garlelia.cyrorex.sk/docs/webapi/apierrorcodes.html#-300-certificateerror";
    }

    public CertificateProblemDetails(CertificateException ex) : this()
    {
        Guard.IsNotNull(ex, nameof(ex));

        Detail = ex.Message;
        CashRegisterCode = ex.CashRegisterCode;
    }

    public string? CashRegisterCode { get; set; }
}
