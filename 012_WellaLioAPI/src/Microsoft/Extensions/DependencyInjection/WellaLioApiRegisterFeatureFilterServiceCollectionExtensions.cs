/*
 * Registers a transient startup filter that makes the given instance available as a TFeature
 * feature on every request.
 */
using Microsoft.AspNetCore.Hosting;
using WellaLio.API.Features;

namespace Microsoft.Extensions.DependencyInjection;

internal static class WellaLioApiRegisterFeatureFilterServiceCollectionExtensions
{
    public static IServiceCollection AddFeature<TFeature>(this IServiceCollection self, TFeature feature)
        => self.AddTransient<IStartupFilter>(_ => new RegisterFeatureFilter<TFeature>(feature));
}
