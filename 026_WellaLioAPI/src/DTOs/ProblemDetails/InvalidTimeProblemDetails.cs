/*
 * Problem details for an invalid time, such as a certificate timestamp: ApiErrorCode.InvalidTime
 * and HTTP 403, with the exception message as Detail.
 */
using System;

namespace WellaLio.API.DTOs.ProblemDetails
{
    public sealed class InvalidTimeProblemDetails
        : ApiProblemDetails
    {
        public InvalidTimeProblemDetails()
        {
            Title = "Neplatný čas";
            Code = ApiErrorCode.InvalidTime;
            Status = 403;
            Type = $"https://garlelia.cyrorex.sk/docs/webapi/apierrorcodes.html#-102-invalidtime";
        }

        /// <summary>
        /// Adds nothing beyond Detail, so the exception type only selects this shape and code.
        /// </summary>
        public InvalidTimeProblemDetails(InvalidTimeException ex)
            : this()
        {
            if (ex is null)
                throw new ArgumentNullException(nameof(ex));

            Detail = ex.Message;
        }
    }
}
