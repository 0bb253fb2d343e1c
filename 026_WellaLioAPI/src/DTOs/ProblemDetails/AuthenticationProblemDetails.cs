/*
 * 401 unauthenticated response that can also name the authentication scheme; the exception
 * constructor first applies the defaults through the parameterless chain, then overwrites Detail
 * and AuthScheme from the exception.
 */
using System;
using CommunityToolkit.Diagnostics;
using WellaLio.API.Authentication;

namespace WellaLio.API.DTOs.ProblemDetails;

public sealed class AuthenticationProblemDetails : ApiProblemDetails
{
    /// <summary>
    /// The cast avoids ambiguity with the AuthenticationException overload.
    /// </summary>
    public AuthenticationProblemDetails() : this((string?)null)
    {
    }

    public AuthenticationProblemDetails(string? authScheme)
    {
        Title = "Nie ste prihlásený";
        Code = ApiErrorCode.Unauthenticated;
        Status = 401; // Unauthorized
        Type = "https://garlelia.cyrorex.sk/docs/webapi/apierrorcodes.html#-1000-unauthenticated";
        AuthScheme = authScheme;
    }

    public AuthenticationProblemDetails(AuthenticationException ex) : this()
    {
        Guard.IsNotNull(ex, nameof(ex));

        Detail = ex.Message;
        AuthScheme = ex.AuthenticationScheme;
    }

    public string? AuthScheme { get; set; }
}
