/*
 * Builds ASP.NET Core problem details whose status, type and title follow from an HTTP status
 * code, and exposes them through IProblemDetails. Both constructors go through SetDetails. The
 * type is a status-specific URI and the title is the standard reason phrase.
 */
using Microsoft.AspNetCore.WebUtilities;
using CyroRex.AspNetCore.Mvc;
using CyroRex.RFC7807;

namespace WellaLio.API.DTOs.ProblemDetails
{
    public class StatusCodeProblemDetails : Microsoft.AspNetCore.Mvc.ProblemDetails, IProblemDetails
    {
        public StatusCodeProblemDetails()
        {
            SetDetails(this);
        }

        public StatusCodeProblemDetails(int? statusCode)
        {
            SetDetails(this, statusCode);
        }

        static void SetDetails(Microsoft.AspNetCore.Mvc.ProblemDetails details, int? statusCode = default)
        {
            details.Status = statusCode;
            // With no status code, Type and Title stay unset, so the parameterless constructor
            // yields a bare object.
            if (statusCode.HasValue)
            {
                details.Type = GetDefaultType(statusCode.Value);
                details.Title = ReasonPhrases.GetReasonPhrase(statusCode.Value);
            }
        }

        internal static string GetDefaultType(int statusCode)
        {
            return $"https://httpstatuses.com/{statusCode}";
        }

        /// <summary>
        /// These explicit implementations forward to the inherited properties, so both views share
        /// one state.
        /// </summary>
        string IProblemDetails.Type { get => Type; set => Type = value; }
        string IProblemDetails.Title { get => Title; set => Title = value; }
        int? IProblemDetails.Status { get => Status; set => Status = value; }
        string IProblemDetails.Detail { get => Detail; set => Detail = value; }
        string IProblemDetails.Instance { get => Instance; set => Instance = value; }
        IDictionary<string, object> IProblemDetails.Extensions => Extensions;
    }
}
