/*
 * Authorization handler that runs the configured per-scheme handlers in order for each request. An
 * anonymous filter can end the check early with success. Otherwise each registered handler gets a
 * shared ApiAuthorizationHandlerContext, and the first one that marks failure sets its challenge
 * scheme and fails the requirement. If none fail and authentication is enabled, at least one
 * authenticated identity is still required.
 */
using WellaLio.API.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;

namespace WellaLio.Authorization;

public class ApiAuthorizationHandler : AuthorizationHandler<ApiAuthorizationRequirement>
{
    private readonly IOptionsMonitor<ApiAuthenticationOptions> _optionsMonitor;
    private readonly IHttpContextAccessor _httpContextAccessor;

    public ApiAuthorizationHandler(IOptionsMonitor<ApiAuthenticationOptions> optionsMonitor, IHttpContextAccessor httpContextAccessor)
    {
        _optionsMonitor = optionsMonitor;
        _httpContextAccessor = httpContextAccessor;
    }

    protected override async Task HandleRequirementAsync(AuthorizationHandlerContext context, ApiAuthorizationRequirement requirement)
    {
        // CurrentValue is read on every call, so reloaded options take effect from the next
        // request.
        var options = _optionsMonitor.CurrentValue;

        // Get the HttpContext
        var httpContext = _httpContextAccessor.HttpContext;

        if (httpContext == null)
        {
            context.Fail(new AuthorizationFailureReason(this, "HttpContext not available."));
            return;
        }

        // Check if anonymous access is allowed
        if (options.AllowAnonymousFilter?.Invoke(httpContext.Request) == true)
        {
            context.Succeed(requirement);
            return;
        }

        var apiContext = new ApiAuthorizationHandlerContext(context, httpContext);

        // The handlers run one after another and share apiContext, so a later handler sees what
        // earlier ones set, and registration order decides which failure is reported.
        foreach (var handlerRegistration in options.Handlers)
        {
            await handlerRegistration.Handler.Invoke(apiContext, requirement).ConfigureAwait(false);

            if (apiContext.HasFailed)
            {
                // The failing handler's default scheme is recorded on the HttpContext through
                // SetChallengeScheme before the requirement is failed.
                if (handlerRegistration.DefaultSchemeName != null)
                    apiContext.HttpContext.SetChallengeScheme(handlerRegistration.DefaultSchemeName);
                
                if (apiContext.FailureReason != null)
                {
                    context.Fail(new AuthorizationFailureReason(this, apiContext.FailureReason));
                }
                else
                {
                    context.Fail();
                }

                return;
            }
        }

        // If no auth-scheme succeeded then make sure to fail
        if (options.Enabled)
        {
            var authenticated = context.User.Identities.Any(i => i.IsAuthenticated);
            if (!authenticated)
            {
                // Because context.Fail() must by invoked by any of handler.
                context.Fail();
                return;
            }
        }

        // Succeed the authorization context
        context.Succeed(requirement);
    }
}
