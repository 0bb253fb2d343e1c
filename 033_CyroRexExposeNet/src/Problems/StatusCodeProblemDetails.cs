/*
 * Fills a problem response's status, type and title from an HTTP status code; every constructor
 * funnels into one helper that sets them together.
 */
using System.Net;

using CyroRex.RFC7807;
using Microsoft.AspNetCore.WebUtilities;

namespace CyroRex.Expose.Net.Problems;

public class StatusCodeProblemDetails
    : ProblemDetails
{

    public StatusCodeProblemDetails()
    {
        SetDetails(this);
    }

    public StatusCodeProblemDetails(HttpStatusCode? statusCode)
    {
        // The cast keeps null as null, while NotFound becomes 404.
        SetDetails(this, (int?)statusCode);
    }

    public StatusCodeProblemDetails(int? statusCode)
    {
        SetDetails(this, statusCode);
    }

    private static void SetDetails(ProblemDetails details, int? statusCode = null)
    {
        details.Status = statusCode;

        // Without a code, Type and Title keep their existing values.
        if (statusCode != null)
        {
            details.Type = GetDefaultType((int)statusCode);
            details.Title = ReasonPhrases.GetReasonPhrase((int)statusCode);
        }
    }

    internal static string GetDefaultType(int statusCode)
    {
        return "https://httpstatuses.com/" + statusCode;
    }

}
