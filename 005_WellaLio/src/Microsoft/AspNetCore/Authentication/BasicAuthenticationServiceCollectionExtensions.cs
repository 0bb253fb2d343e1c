/*
 * Registers the Basic authentication scheme, handled by BasicAuthenticationHandler, on an
 * authentication builder; the parameterless overload passes an empty configuration delegate to the
 * main overload.
 */
using WellaLio.API.Authentication.Basic;
using Microsoft.Extensions.DependencyInjection;

// ReSharper disable once CheckNamespace
namespace Microsoft.AspNetCore.Authentication;

public static class BasicAuthenticationServiceCollectionExtensions
{
    public static AuthenticationBuilder AddBasicAuthentication(
        this AuthenticationBuilder self)
    {
        return self.AddBasicAuthentication(_ => { });
    }

    public static AuthenticationBuilder AddBasicAuthentication(
        this AuthenticationBuilder self,
        Action<BasicAuthenticationOptions> configure)
    {
        if (self == null)
            throw new ArgumentNullException(nameof(self));

        // The same delegate configures the unnamed options here and the options named Basic
        // through AddScheme, so both copies hold the same settings.
        self.Services.Configure(configure);
        return self.AddScheme<BasicAuthenticationOptions, BasicAuthenticationHandler>("Basic", configure);
    }
}
