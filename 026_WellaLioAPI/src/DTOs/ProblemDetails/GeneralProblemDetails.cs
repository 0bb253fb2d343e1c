/*
 * Catch-all problem details with ApiErrorCode.GeneralError and HTTP 500. It accepts any exception
 * and exposes only its message as Detail.
 */
using System;

namespace WellaLio.API.DTOs.ProblemDetails
{
    public sealed class GeneralProblemDetails
        : ApiProblemDetails
    {
        public GeneralProblemDetails()
        {
            Title = "Všeobecná chyba";
            Code = ApiErrorCode.GeneralError;
            Status = 500;
            Type = $"https://garlelia.cyrorex.sk/docs/webapi/apierrorcodes.html#-100-generalerror";
        }

        /// <summary>
        /// Accepts the base Exception type, so any failure can be reported through it.
        /// </summary>
        public GeneralProblemDetails(Exception ex)
            : this()
        {
            if (ex is null)
                throw new ArgumentNullException(nameof(ex));

            Detail = ex.Message;
        }
    }
}
