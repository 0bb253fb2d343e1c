/*
 * Problem details reporting that license verification is still running:
 * ApiErrorCode.LicenseVerificationInProgress and HTTP 503, with a caller-supplied Detail string.
 */
namespace WellaLio.API.DTOs.ProblemDetails
{
    public sealed class LicenseVerificationInProgressProblemDetails
        : ApiProblemDetails
    {
        public LicenseVerificationInProgressProblemDetails()
        {
            Title = "Prebieha overovanie licencie";
            Code = ApiErrorCode.LicenseVerificationInProgress;
            Status = 503;
            Type = $"https://garlelia.cyrorex.sk/docs/webapi/apierrorcodes.html#-603-licenseverificationinprogress";
        }

        /// <summary>
        /// The detail string is stored as given, and no null check is made.
        /// </summary>
        public LicenseVerificationInProgressProblemDetails(string detail)
            : this()
        {
            Detail = detail;
        }
    }
}
