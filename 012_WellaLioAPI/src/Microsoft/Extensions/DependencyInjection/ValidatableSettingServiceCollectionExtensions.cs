/*
 * Binds TOptions to a configuration section and exposes the bound value both as TOptions and as an
 * IValidatableObject.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;

namespace Microsoft.Extensions.DependencyInjection;

public static class ValidatableSettingServiceCollectionExtensions
{
    public static IServiceCollection ConfigureValidatableSetting<TOptions>(
        this IServiceCollection services,
        IConfiguration configuration)
        where TOptions : class, IValidatableObject, new()
    {
        services.Configure<TOptions>(configuration);
        // Both factories read IOptions<TOptions>.Value, which is computed once, so both
        // registrations resolve to the same instance.
        services.AddSingleton<TOptions>(ctx => ctx.GetRequiredService<IOptions<TOptions>>().Value);
        // Each call adds another IValidatableObject registration, so resolving
        // IEnumerable<IValidatableObject> yields every setting registered this way.
        services.AddSingleton<IValidatableObject>(ctx => ctx.GetRequiredService<IOptions<TOptions>>().Value);

        return services;
    }
}
