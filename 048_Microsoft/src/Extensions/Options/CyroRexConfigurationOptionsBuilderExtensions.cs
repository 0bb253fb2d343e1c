using System;
using Microsoft.Extensions.DependencyInjection;

namespace Microsoft.Extensions.Options;

/// <summary>
/// Defines extension methods for the <see cref="OptionsBuilder{TOptions}"/>.
/// </summary>
public static class CyroRexConfigurationOptionsBuilderExtensions
{
    /// <summary>
    /// Register a dependency between two types of options - post configuration
    /// action is only invoked after the target options were first resolved and
    /// options change event is only invoked after target option changes and after
    /// the post configuration action re-evaluates the options.
    /// </summary>
    /// <typeparam name="TDependantOptions">Type of options to depend upon.</typeparam>
    /// <typeparam name="TOptions">Type of the target options.</typeparam>
    /// <param name="self">The options builder.</param>
    /// <param name="configure">Configuration action that is dependent on the target options.</param>
    /// <param name="name">Name of the target options. <c>null</c> to create default options.</param>
    /// <returns>The configured options builder.</returns>
    public static OptionsBuilder<TOptions> DependsOn<TDependantOptions, TOptions>(
        this OptionsBuilder<TOptions> self,
        Action<TDependantOptions, TOptions>? configure = default,
        string? name = default)
        where TDependantOptions : class where TOptions : class
    {
        // The service provider argument is discarded, so this overload only forwards to the
        // three-argument form with the same name.
        return DependsOn<TDependantOptions, TOptions>(self,
            (dependantOptions, options, serviceProvider) => configure?.Invoke(
                dependantOptions, options), name);
    }

    /// <summary>
    /// Register a dependency between two types of options - post configuration
    /// action is only invoked after the target options were first resolved and
    /// options change event is only invoked after target option changes and after
    /// the post configuration action re-evaluates the options.
    /// </summary>
    /// <typeparam name="TDependantOptions">Type of options to depend upon.</typeparam>
    /// <typeparam name="TOptions">Type of the target options.</typeparam>
    /// <param name="self">The options builder.</param>
    /// <param name="configure">Configuration action that is dependent on the target options and <see cref="IServiceProvider"/>.</param>
    /// <param name="name">Name of the target options. <c>null</c> to create default options.</param>
    /// <returns>The configured options builder.</returns>
    public static OptionsBuilder<TOptions> DependsOn<TDependantOptions, TOptions>(
        this OptionsBuilder<TOptions> self,
        Action<TDependantOptions, TOptions, IServiceProvider>? configure = default,
        string? name = default)
        where TDependantOptions : class where TOptions : class
    {
        var serviceCollection = self.Services;

        // The post-configure step is registered as transient and reads CurrentValue each time it
        // runs. A rebuild of TOptions therefore always sees the latest depended-upon options.
        serviceCollection.AddTransient<IPostConfigureOptions<TOptions>>(
            serviceProvider =>
            {
                var dependantOptions = serviceProvider
                    .GetRequiredService<IOptionsMonitor<TDependantOptions>>();

                // The name is passed through unchanged. Null here makes the step apply to every
                // named instance of TOptions, while the token source narrows null to the default
                // name.
                return new PostConfigureOptions<TOptions, IServiceProvider>(
                    name, serviceProvider, (opts, provider) => configure?.Invoke(
                        dependantOptions.CurrentValue, opts, provider));
            });

        // Each call adds another singleton token source. Calling this twice for the same pair
        // fires two tokens, and so causes two rebuilds, per change.
        serviceCollection.AddSingleton<IOptionsChangeTokenSource<TOptions>>(serviceProvider =>
        {
            return new DependantOptionsChangeTokenSource<TDependantOptions, TOptions>(name,
                serviceProvider.GetRequiredService<IOptionsMonitor<TDependantOptions>>());
        });

        return self;
    }
}
