/*
 * Base authentication handler that decides whether authentication runs before passing control to a
 * derived class. The framework's parameterless HandleAuthenticateAsync is sealed, so derived
 * handlers implement the overload that receives the options resolved for this scheme.
 * CreatePrincipal builds a principal for a User that derived handlers can return.
 */
using System.Security.Claims;
using System.Text.Encodings.Web;

using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

using WellaLio.API.Users;

namespace WellaLio.API.Authentication.Basic;

public abstract class ApiAuthenticationHandler<TOptions> : AuthenticationHandler<TOptions>
    where TOptions : ApiAuthenticationOptions, new()
{
    protected abstract Task<AuthenticateResult> HandleAuthenticateAsync(TOptions options);

    public ApiAuthenticationHandler(
        IOptionsMonitor<TOptions> optionsMonitor,
        ILoggerFactory loggerFactory,
        UrlEncoder urlEncoder,
        ISystemClock systemClock)
        : base(optionsMonitor, loggerFactory, urlEncoder, systemClock)
    {
    }

    protected sealed override Task<AuthenticateResult> HandleAuthenticateAsync()
    {
        var options = OptionsMonitor.Get(Scheme.Name);
        // A disabled scheme or a skippable request yields NoResult rather than failure, so other
        // schemes or authorization still decide.
        if (!options.Enabled || ShouldSkipAuthentication(options))
        {
            return Task.FromResult(AuthenticateResult.NoResult());
        }

        return HandleAuthenticateAsync(options);
    }

    protected ClaimsPrincipal CreatePrincipal(User user)
    {
        if (user is null)
            throw new ArgumentNullException(nameof(user));

        // The identity's only claim is the user name as name identifier, and its authentication
        // type is the scheme name.
        var identity = new ClaimsIdentity(
            new[] { new Claim(ClaimTypes.NameIdentifier, user.UserName) },
            Scheme.Name);

        var principal = new ClaimsPrincipal(identity);

        return principal;
    }

    private bool ShouldSkipAuthentication(TOptions options)
    {
        return ShouldSkipAuthentication(Context, options);
    }

    public static bool ShouldSkipAuthentication(HttpContext httpContext, TOptions options)
    {
        var endpoint = httpContext.GetEndpoint();

        // Skips when the matched endpoint has allow-anonymous metadata or the filter returns true;
        // a missing endpoint or null filter alone does not skip.
        return endpoint?.Metadata?.GetMetadata<IAllowAnonymous>() is not null
            || options.AllowAnonymousFilter?.Invoke(httpContext.Request) == true;
    }
}
