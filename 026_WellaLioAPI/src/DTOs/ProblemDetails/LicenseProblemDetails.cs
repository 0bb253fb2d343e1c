/*
 * General license problem details: ApiErrorCode.LicenseError and HTTP 500, with the
 * LicenseException message as Detail.
 */
using System;

namespace WellaLio.API.DTOs.ProblemDetails
{
    public sealed class LicenseProblemDetails
        : ApiProblemDetails
    {
        public LicenseProblemDetails()
        {
            Title = "Chyba licencie";
            Code = ApiErrorCode.LicenseError;
            Status = 500;
            Type = $"https://garlelia.cyrorex.sk/docs/webapi/apierrorcodes.html#-600-licenseerror";
        }

        /// <summary>
        /// Runs the default constructor first, so the fixed fields are set before Detail.
        /// </summary>
        public LicenseProblemDetails(LicenseException ex)
            : this()
        {
            if (ex is null)
                throw new ArgumentNullException(nameof(ex));

            Detail = ex.Message;
        }
    }
}
