/*
 * Registers the share client in this order: options for the service, the router and the share
 * settings, a transient default router, the caller's builder callback, then the hosted service
 * with its health check, and finally a fallback localizer. The private overload registers the
 * service and health check only once, by checking for an existing service type derived from
 * ExposeShareBackgroundService.
 */
using Microsoft.Extensions.Options;
using CyroRex.Expose.Net.AspNetCore;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CommunityToolkit.Diagnostics;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using CyroRex.Expose.Net.Routing;
using CyroRex.Extensions.Diagnostics.HealthChecks;

namespace Microsoft.Extensions.DependencyInjection;

[PublicAPI]
public static class CyroRexExposeNetAspNetCoreServiceCollectionExtensions
{
    public static void AddExposeShare (this IServiceCollection self, Action<ExposeShareBuilder>? builder = null)
    {
        AddExposeShare<ExposeShareBackgroundService> (self, builder);
    }

    public static void AddExposeShare<TService> (this IServiceCollection self, Action<ExposeShareBuilder>? builder = null) where TService : ExposeShareBackgroundService
    {
        Guard.IsNotNull (builder);
        OptionsBuilder<ExposeShareBackgroundServiceOptions> exposeShareBackgroundServiceOptionsBuilder = self.AddOptions<ExposeShareBackgroundServiceOptions> ();
        OptionsBuilder<ExposeRouterOptions> exposeRouterOptionsBuilder = self.AddOptions<ExposeRouterOptions> ();
        self.AddTransient<IExposeRouter, ExposeRouter> ();
        // Only ExposeShareOptions get data annotation validation, which is applied when the
        // options are resolved.
        OptionsBuilder<ExposeShareOptions> exposeShareOptionsBuilder = self.AddOptions<ExposeShareOptions> ().ValidateDataAnnotations ();
        ExposeShareBuilder exposeShareBuilder = new ExposeShareBuilder (exposeShareOptionsBuilder, exposeRouterOptionsBuilder, exposeShareBackgroundServiceOptionsBuilder, self);
        // The callback runs before the service is registered, so the HealthCheckName it sets is
        // the one used.
        builder (exposeShareBuilder);
        self.AddExposeShare<TService> (exposeShareBuilder.HealthCheckName);
        // TryAdd keeps any localizer the application already registered; otherwise one backed by
        // the Resources folder is used.
        self.TryAddTransient (typeof (IStringLocalizer<ExposeShareBackgroundService>), serviceProvider => new DefaultStringLocalizer<ExposeShareBackgroundService> (Constants.ResourcePath, serviceProvider.GetRequiredService<ILoggerFactory> ()));
    }

    private static IServiceCollection AddExposeShare<TService> (this IServiceCollection self, string healthCheckName) where TService : ExposeShareBackgroundService
    {
        // A repeat call has already added its options configuration above, but it returns here
        // before a second hosted service or health check can be registered.
        if (self.Any (i => i.ServiceType.IsAssignableTo (typeof (ExposeShareBackgroundService)))) {
            return self;
        }

        self.AddSingleton<ILocalizedHealthCheckReporter<ExposeShareBackgroundService>, LocalizedHealthCheckReporter<ExposeShareBackgroundService>> ();

        self.AddHealthChecks ()
            .AddCheck<ExposeShareHealthCheck>(healthCheckName, tags: Constants.HealthCheckTags);

        self.AddSingleton<TService> ();
        self.AddHostedService<TService> ();

        return self;
    }
}
