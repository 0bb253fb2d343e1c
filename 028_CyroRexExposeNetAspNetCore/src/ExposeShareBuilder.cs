/*
 * Collects configuration for the share service during registration. Each Configure method queues
 * its delegate on the matching options builder and returns the builder for chaining, so repeated
 * calls stack and run in call order when the options are built. AddExposeShare reads
 * HealthCheckName only after the caller's callback has run, so the name has to be set inside that
 * callback.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using CyroRex.Expose.Net.Routing;

namespace CyroRex.Expose.Net.AspNetCore;

[PublicAPI]
public sealed class ExposeShareBuilder
{
    public const string DefaultHealthCheckName = "CyroRex.Expose.Net";
    private readonly OptionsBuilder<ExposeShareOptions> _exposeShareOptionsBuilder;
    private readonly OptionsBuilder<ExposeRouterOptions> _exposeRouterOptionsBuilder;
    private readonly OptionsBuilder<ExposeShareBackgroundServiceOptions> _exposeShareBackgroundServiceOptionsBuilder;
    private string? _healthCheckName;

    internal ExposeShareBuilder (
        OptionsBuilder<ExposeShareOptions> exposeShareOptionsBuilder, OptionsBuilder<ExposeRouterOptions> exposeRouterOptionsBuilder, OptionsBuilder<ExposeShareBackgroundServiceOptions> exposeShareBackgroundServiceOptionsBuilder, IServiceCollection services)
    {
        _exposeShareOptionsBuilder = exposeShareOptionsBuilder ?? throw new ArgumentNullException (nameof (exposeShareOptionsBuilder));
        _exposeRouterOptionsBuilder = exposeRouterOptionsBuilder ?? throw new ArgumentNullException (nameof (exposeRouterOptionsBuilder));
        _exposeShareBackgroundServiceOptionsBuilder = exposeShareBackgroundServiceOptionsBuilder
          ?? throw new ArgumentNullException (nameof (exposeShareBackgroundServiceOptionsBuilder));

        // Exposes the service collection so the builder callback can register further services
        // alongside the share options.
        Services = services ?? throw new ArgumentNullException (nameof (services));
    }

    public IServiceCollection Services { get; }

    [AllowNull]
    public string HealthCheckName
    {
        // Setting null restores the default name "CyroRex.Expose.Net".
        get => _healthCheckName ?? DefaultHealthCheckName;
        set => _healthCheckName = value;
    }

    public ExposeShareBuilder Configure (Action<ExposeShareOptions> configure)
    {
        _exposeShareOptionsBuilder.Configure (configure);
        return this;
    }

    public ExposeShareBuilder ConfigureRouter (Action<ExposeRouterOptions> configure)
    {
        _exposeRouterOptionsBuilder.Configure (configure);
        return this;
    }

    /// <summary>
    /// The background service re-reads these options on each run of its loop but does not watch
    /// them for changes.
    /// </summary>
    public ExposeShareBuilder ConfigureBackgroundService (Action<ExposeShareBackgroundServiceOptions> configure)
    {
        _exposeShareBackgroundServiceOptionsBuilder.Configure (configure);
        return this;
    }
}
