using WellaLio.API.Configuration;
using WellaLio.API;
using Microsoft.Extensions.DependencyInjection.Exceptions;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Options;

// ReSharper disable once CheckNamespace
namespace Microsoft.Extensions.DependencyInjection;

public static class CyroRexApiExtensionsServiceCollectionExtensions
{
    /// <summary>
    ///     Enables API extensions services in the DI container.
    /// </summary>
    public static IApiExtensionsBuilder AddApiExtensions(
        this IServiceCollection self)
    {
        // TryAdd keeps one catalog even if this is called again, but each call returns a new
        // builder.
        self.TryAddSingleton<IApiExtensionCatalog, ApiExtensionCatalog>();

        return new ApiExtensionsBuilder(self);
    }

    /// <summary>
    /// name selects which extension configuration Populate copies into TOptions. The filter and
    /// token source use TryAdd, so the first name registered for a TOptions type wins.
    /// </summary>
    public static OptionsBuilder<TOptions> AddApiExtensionOptions<TOptions>(this IServiceCollection self, string name)
        where TOptions : ApiExtensionOptions, new()
    {
        // Generates change filter for a provided options instance.
        self.TryAddTransient<IApiExtensionConfigurationChangeFilter<TOptions>>(_ =>
            new ApiExtensionConfigurationChangeFilter<TOptions>(name));

        // Generates change-token-source for a provided options instance.
        self.TryAddTransient<IOptionsChangeTokenSource<TOptions>>(serviceProvider =>
            serviceProvider.GetRequiredService<IApiExtensionConfigurationChangeTokenSource<TOptions>>());

        return self
            .AddOptions<TOptions>()
            // Configures our options instance with extension's configuration.
            .Configure<IApiExtensionConfigurationProvider>((opts, configurationProvider)
                => configurationProvider.Populate(name, opts));
    }
}
