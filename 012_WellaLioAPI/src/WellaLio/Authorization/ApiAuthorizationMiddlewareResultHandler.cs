using WellaLio.API.Authentication;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Authorization.Policy;
using Microsoft.AspNetCore.Http;

namespace WellaLio.Authorization;

/// <summary>
/// Handles the result of the authorization.
/// <para>
/// Challenges a failed request with the scheme resolved for it, otherwise defers to the default handler.
/// </para>
/// </summary>
public class ApiAuthorizationMiddlewareResultHandler : IAuthorizationMiddlewareResultHandler
{
    private readonly AuthorizationMiddlewareResultHandler _defaultHandler;

    /// <summary>
    /// Built once and reused, because the default handler keeps no per-request state.
    /// </summary>
    public ApiAuthorizationMiddlewareResultHandler() =>
        _defaultHandler = new AuthorizationMiddlewareResultHandler();

    public Task HandleAsync(
        RequestDelegate next,
        HttpContext context,
        AuthorizationPolicy policy,
        PolicyAuthorizationResult authorizeResult)
    {
        // A failed authorization is challenged only when a scheme resolves for this request;
        // otherwise the default handler applies its own challenge or forbid.
        if (!authorizeResult.Succeeded &&
            context.TryGetChallengeScheme(out string? authenticationScheme))
            return context.ChallengeAsync(authenticationScheme);

        return _defaultHandler.HandleAsync(next, context, policy, authorizeResult);
    }
}
