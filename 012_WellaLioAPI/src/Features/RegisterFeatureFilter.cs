/*
 * Adds middleware ahead of the rest of the pipeline that stores one shared feature instance in
 * each request's feature collection.
 */
using System;
using CommunityToolkit.Diagnostics;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;

namespace WellaLio.API.Features;

internal sealed class RegisterFeatureFilter<TFeature> : IStartupFilter
{
    private readonly TFeature _feature;

    public RegisterFeatureFilter(TFeature feature)
    {
        Guard.IsNotNull(feature);
        _feature = feature;
    }

    public Action<IApplicationBuilder> Configure(Action<IApplicationBuilder> next)
    {
        return app =>
        {
            app.Use(async (context, nextHandler) =>
            {                    
                // The entry is keyed by TFeature, so every request gets this same instance under
                // that type.
                context.Features.Set(_feature);
                await nextHandler().ConfigureAwait(false);
            });
            // Runs after Use, so later middleware finds the feature already set.
            next(app);
        };
            
    }
}
