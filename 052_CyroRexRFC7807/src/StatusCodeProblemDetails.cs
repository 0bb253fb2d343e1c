using Microsoft.AspNetCore.WebUtilities;

namespace CyroRex.RFC7807
{
    /// <summary>
    /// Problem details whose type and title come from an HTTP status code.
    /// </summary>
    public class StatusCodeProblemDetails : ProblemDetails
    {
        public StatusCodeProblemDetails(int? statusCode) : this(statusCode, null)
        {
        }

        /// <summary>
        /// A null title takes the reason phrase of the status code.
        /// </summary>
        public StatusCodeProblemDetails(int? statusCode, string title)
        {
            Status = statusCode;
            if (statusCode.HasValue)
            {
                Type = "https://httpstatuses.com/" + statusCode.Value;
                Title = title ?? ReasonPhrases.GetReasonPhrase(statusCode.Value);
            }
            else
            {
                Title = title;
            }
        }
    }
}
