/*
 * Registers the Expose extension and wires it into API options, authentication, routing and option
 * binding. ExposeOptions get validators and a DTO converter. An "AccessToken" authentication
 * scheme is selected only for Expose endpoint requests and enforced by a requirement handler. The
 * Expose share router allows only "/api" and denies everything else. ExposeOptions and
 * ClientConfiguration values are copied into the share, client and access-token options.
 * IsExposePrincipal lets the requirement handler skip a second authentication, and
 * ExposeOptionsDtoConverter converts options to and from their DTO form, optionally redacting
 * secrets.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using CommunityToolkit.Diagnostics;
using FluentValidation;
using Microsoft.AspNetCore.Http;
using WellaLio;
using WellaLio.API;
using WellaLio.API.Authentication;
using WellaLio.API.Configuration;
using WellaLio.API.Expose;
using CyroRex.Expose.Net;
using CyroRex.Expose.Net.AspNetCore;
using CyroRex.Expose.Net.Routing;
using CyroRex.Expose.Net.Routing.Rules;
using DeviceId = CyroRex.Expose.Net.DeviceId;
using TypeExtensions = WellaLio.TypeExtensions;
using WellaLio.API.Expose.Authentication.AccessToken;
using System.Runtime.CompilerServices;

namespace Microsoft.Extensions.DependencyInjection
{
    /// <summary>
    /// Provides extension methods for <see cref="IServiceCollection"/> to add Expose extension.
    /// </summary>
    public static class ExposeModuleExtensions
    {
        /// <summary>
        /// Registers and configures services required for the Expose extension in the application.
        /// </summary>
        /// <param name="services">The <see cref="IServiceCollection"/> to add the Expose services to.</param>
        /// <param name="configure">An optional configuration delegate to customize the <see cref="ExposeOptions"/>.</param>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="services"/> is <see langword="null"/>.</exception>
        public static void AddExposeExtension(this IServiceCollection services, Action<ExposeOptions>? configure = null)
        {
            // Throws ArgumentNullException for a null collection before anything is registered.
            Guard.IsNotNull(services);

            services.AddApiExtensions().Register(
                "Expose",
                builder =>
                {
                    // Binds ExposeOptions to ExposeOptionsDto with a validator for each form and
                    // the nested converter; the caller's delegate is applied only when one was
                    // given.
                    builder.WithOptions<ExposeOptions, ExposeOptionsDto>(
                        TypeExtensions.Class<ExposeOptionsValidator>(),
                        TypeExtensions.Class<ExposeOptionsDtoValidator>(),
                        TypeExtensions.Class<ExposeOptionsDtoConverter>(),
                        optionsBuilder =>
                        {
                            if (configure is not null)
                            {
                                optionsBuilder.Configure(configure);
                            }
                        }
                    );
                }
            );

            // The scheme name "AccessToken" must match the selector, the requirement handler's
            // default scheme and the identity type checked in IsExposePrincipal; renaming it in
            // one place breaks the others.
            services.AddAuthentication()
                .AddScheme<AccessTokenAuthenticationOptions, AccessTokenAuthenticationHandler>(
                    "AccessToken",
                    configureOptions: null
                );

            services.Configure<ApiAuthenticationOptions>(opts =>
            {
                // Returns "AccessToken" for Expose endpoint requests and null for all others, so
                // non-Expose requests keep whatever scheme is otherwise chosen.
                opts.AddAuthenticationSchemeSelector(context => context.Request.IsExposeEndpointRequest(out _)
                    ? "AccessToken"
                    : null
                );

                opts.AddRequirementHandler(
                    async (context, requirement) =>
                    {
                        // Requests that did not arrive through an Expose endpoint are neither
                        // failed nor changed here.
                        if (!context.HttpContext.Request.IsExposeEndpointRequest(out _))
                        {
                            return;
                        }

                        // A user who already holds an authenticated AccessToken identity in the
                        // "Expose" role needs no second authentication.
                        if (IsExposePrincipal(context.User))
                        {
                            return;
                        }

                        var result = await context.HttpContext.AuthenticateAsync("AccessToken");
                        // The pattern requires both Succeeded true and a non-null Principal; an
                        // unauthenticated or principal-less result fails the requirement.
                        if (result is not { Succeeded: true, Principal: not null })
                        {
                            context.Fail("Not authenticated.");

                            return;
                        }

                        // Replacing the user lets later authorization steps in the request see the
                        // access-token principal.
                        context.HttpContext.User = result.Principal;
                    },
                    options =>
                    {
                        options.DefaultSchemeName = "AccessToken";
                    }
                );
            });

            services.AddExposeShare(builder =>
            {
                builder.HealthCheckName = "Expose";

                builder.ConfigureRouter(opts =>
                {
                    // Allows paths under "/api"; with the Deny default set next, every other path
                    // reached through the share is refused.
                    var rule = new PrefixExposeRouterRule("/api", null, RouteAction.Allow, null);

                    opts.DefaultRouteAction = RouteAction.Deny;
                    opts.Rules.TryAdd(rule);
                });
            });

            services.AddSingleton<IValidator<ExposeOptions>, ExposeOptionsValidator>();

            // WellaLio.ClientConfiguration
            services.AddOptions<ExposeShareOptions>()
                .DependsOn<ClientConfiguration, ExposeShareOptions>((dependantOptions, options) =>
                {
                    options.CultureInfoName = dependantOptions.CultureInfo.Name;
                })
                .Configure<IDeviceIdProvider>((options, deviceIdProvider) =>
                {
                    // Adapts the application's device ID provider: its result is converted to a
                    // string and wrapped in the Expose library's DeviceId type.
                    options.DeviceIdProvider = async cancellationToken =>
                    {
                        var deviceId = await deviceIdProvider.GetDeviceIdAsync(cancellationToken).ConfigureAwait(false);
                        var value = new CyroRex.Expose.Net.DeviceId(deviceId.ToString());

                        return value;
                    };
                });

            // WellaLio.ClientConfiguration
            // WellaLio.API.Expose.ExposeOptions
            services.AddOptions<ExposeClientOptions>()
                .DependsOn<ClientConfiguration, ExposeClientOptions>((dependantOptions, options) =>
                {
                    options.CultureInfoName = dependantOptions.CultureInfo.Name;
                })
                .DependsOn<ExposeOptions, ExposeClientOptions>((dependantOptions, options) =>
                {
                    // The server URL is fixed to ExposeServer.V2 whatever ExposeOptions contains.
                    options.ServerUrl = ExposeServer.V2;
                    // The public key is passed as the user name and the private key as the
                    // password.
                    options.Credentials = new(dependantOptions.PublicKey, dependantOptions.PrivateKey);
                    // Leaves Proxy null when ExposeOptions has no proxy configured.
                    options.Proxy = dependantOptions.Proxy?.ToWebProxy();

                    options.Socket.Reconnect = dependantOptions.Reconnect;
                    options.Socket.ReconnectIntervals = dependantOptions.ReconnectIntervals;
                    options.Socket.KeepAliveInterval = dependantOptions.KeepAliveInterval;
                    options.Socket.HandshakeTimeout = dependantOptions.HandshakeTimeout;
                    options.Socket.ServerTimeout = dependantOptions.ServerTimeout;
                    options.Socket.CloseTimeout = dependantOptions.CloseTimeout;
                    options.Socket.DenyResponseMessageFactory = dependantOptions.DenyResponseMessageFactory;
                });

            // WellaLio.API.Expose.ExposeOptions
            // CyroRex.Expose.Net.AspNetCore.ExposeShareOptions
            services.AddOptions<ExposeShareOptions>()
                .DependsOn<ExposeOptions, ExposeShareOptions>((dependantOptions, options) =>
                {
                    options.IsEnabled = dependantOptions.IsEnabled;
                    options.Server = dependantOptions.Server;
                    options.TransportType = dependantOptions.TransportType;
                    // A non-empty subdomain becomes a one-element list, for example "shop" gives
                    // ["shop"]; an empty one gives an empty list.
                    options.Subdomains = !dependantOptions.SubdomainName.IsEmpty
                        ? [dependantOptions.SubdomainName]
                        : [];
                    options.Credentials = new(dependantOptions.PublicKey, dependantOptions.PrivateKey);

                    options.ReconnectIntervals = dependantOptions.ReconnectIntervals;
                    options.RouterFactory = null;
                    options.KeepAliveInterval = dependantOptions.KeepAliveInterval;
                    options.HandshakeTimeout = dependantOptions.HandshakeTimeout;
                    options.ServerTimeout = dependantOptions.ServerTimeout;
                    options.CloseTimeout = dependantOptions.CloseTimeout;
                    options.DenyResponseMessageFactory = dependantOptions.DenyResponseMessageFactory;
                    options.Proxy = dependantOptions.Proxy?.ToWebProxy();
                });

            // WellaLio.API.Expose.ExposeOptions
            // WellaLio.API.Expose.Authentication.AccessToken.AccessTokenAuthenticationOptions
            services.AddOptions<AccessTokenAuthenticationOptions>()
                .DependsOn<ExposeOptions, AccessTokenAuthenticationOptions>((dependantOptions, options) =>
                {
                    options.AccessToken = dependantOptions.AccessToken;
                    // Each unset access-token setting falls back to the matching
                    // AccessTokenAuthenticationOptions default, while the token itself is copied
                    // as is, including null.
                    options.AccessTokenSource = dependantOptions.AccessTokenSource ?? AccessTokenAuthenticationOptions.DefaultAccessTokenSource;
                    options.QueryStringKey = dependantOptions.AccessTokenQueryStringKey ?? AccessTokenAuthenticationOptions.DefaultQueryStringKey;
                    options.HeaderName = dependantOptions.AccessTokenHeaderName ?? AccessTokenAuthenticationOptions.DefaultHeaderName;
                });
        }

        /// <summary>
        /// Looks at the first identity whose authentication type is "AccessToken"; the role check
        /// runs on the whole principal, so the role may come from any identity.
        /// </summary>
        internal static bool IsExposePrincipal(System.Security.Claims.ClaimsPrincipal principal)
        {
            var identity = principal.Identities.FirstOrDefault(i => i.AuthenticationType == "AccessToken");

            return identity is { IsAuthenticated: true } && principal.IsInRole("Expose");
        }

        /// <summary>
        /// Converts between ExposeOptions and the DTO exchanged by the API extensions
        /// infrastructure, in both directions.
        /// </summary>
        internal class ExposeOptionsDtoConverter : IApiExtensionsOptionsDtoConverter<ExposeOptions, ExposeOptionsDto>
        {
            [return: NotNullIfNotNull(nameof(options))]
            public ExposeOptionsDto? Convert(ExposeOptions? options, bool redact)
            {
                // A null options object yields a null DTO, as the NotNullIfNotNull attribute
                // declares.
                var dto = options?.ToExposeOptionsDto();

                // When redacting, the DTO's own Redact hides secrets; otherwise the HasAccessToken
                // and HasPrivateKey flags are cleared to null.
                if (redact)
                {
                    dto?.Redact();
                }
                else
                {
                    if (dto is not null)
                    {
                        dto.HasAccessToken = null;
                    }

                    if (dto is not null)
                    {
                        dto.HasPrivateKey = null;
                    }
                }

                return dto;
            }

            [return: NotNullIfNotNull(nameof(dto))]
            public ExposeOptions? ConvertBack(ExposeOptionsDto? dto, ExposeOptions? configuration)
            {
                // With no DTO, the existing configuration is returned unchanged, which may itself
                // be null.
                if (dto is null)
                {
                    return configuration;
                }

                var dtoClone = dto.ToApiExtensionOptionsDto<ExposeOptionsDto>();
                // Works on a deep clone so the caller's configuration is never modified. A fresh
                // ExposeOptions is used when there is no configuration or when the clone is not an
                // ExposeOptions.
                var options = configuration?.DeepClone() as ExposeOptions ?? new();

                // Copies the DTO's values onto the cloned options, which are then returned as the
                // new configuration.
                dtoClone.Populate(options);

                return options;
            }
        }
    }
}
