/*
 * Problem details for a license that is not activated, with ApiErrorCode.LicenseNotActivated and
 * HTTP 503. Unlike most of its siblings, it takes Detail as a plain string rather than from an
 * exception.
 */
namespace WellaLio.API.DTOs.ProblemDetails
{
    public sealed class LicenseNotActivatedProblemDetails
        : ApiProblemDetails
    {
        public LicenseNotActivatedProblemDetails()
        {
            Title = "Licencia nie je aktivovaná";
            Code = ApiErrorCode.LicenseNotActivated;
            Status = 503;
            Type = $"https://garlelia.cyrorex.sk/docs/webapi/apierrorcodes.html#-602-licensenotactivated";
        }

        public LicenseNotActivatedProblemDetails(string detail)
            : this()
        {
            Detail = detail;
        }
    }
}
