using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;

namespace WellaLio.Authorization;

/// <summary>
/// The requirement of the "Default" policy, which every controller needs; <see cref="ApiAuthorizationHandler"/> decides it.
/// </summary>
public sealed class ApiAuthorizationRequirement : IAuthorizationRequirement
{
}

/// <summary>
/// What an API requirement handler sees: the request and its user, and a way to fail the requirement.
/// </summary>
public sealed class ApiAuthorizationHandlerContext
{
    public ApiAuthorizationHandlerContext(AuthorizationHandlerContext authorizationContext, HttpContext httpContext)
    {
        AuthorizationContext = authorizationContext;
        HttpContext = httpContext;
    }

    public AuthorizationHandlerContext AuthorizationContext { get; }

    public HttpContext HttpContext { get; }

    public ClaimsPrincipal User => HttpContext.User;

    public bool HasFailed { get; private set; }

    public string? FailureReason { get; private set; }

    public void Fail(string? reason = null)
    {
        HasFailed = true;
        FailureReason = reason;
    }
}

/// <summary>
/// Carries the scheme that should challenge a failed request from the authorization handler to
/// the authorization result handler.
/// </summary>
public static class ChallengeSchemeHttpContextExtensions
{
    private static readonly object ChallengeSchemeKey = new();

    public static void SetChallengeScheme(this HttpContext httpContext, string authenticationScheme) =>
        httpContext.Items[ChallengeSchemeKey] = authenticationScheme;

    public static bool TryGetChallengeScheme(this HttpContext httpContext, out string? authenticationScheme)
    {
        authenticationScheme = httpContext.Items.TryGetValue(ChallengeSchemeKey, out var value) ? value as string : null;
        return authenticationScheme is not null;
    }
}
