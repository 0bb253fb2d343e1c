/*
 * Registers a startup filter that wraps a RestartHostFeature as IRestartHostFeature. The feature's
 * callback passes its TaskCompletionSource, together with the resolved application lifetime, to
 * the caller's restart handler. Two overloads take the older IApplicationLifetime or
 * IHostApplicationLifetime and differ only in which lifetime service they resolve.
 */
using WellaLio.API.Features;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;

// ReSharper disable once CheckNamespace
namespace Microsoft.Extensions.DependencyInjection;

public static class WellaLioApiRegisterFeatureFilterServiceCollectionExtensions
{
    public static IServiceCollection AddRestartHostFeature(
        this IServiceCollection self,
        Action<Microsoft.AspNetCore.Hosting.IApplicationLifetime, TaskCompletionSource<object?>> restartRequestHandler)
    {
        return self.AddTransient<IStartupFilter>(serviceProvider =>
        {
            // The lifetime is resolved when the filter is created, so every restart request
            // through this filter gets that same instance. A missing lifetime service makes
            // GetRequiredService throw at this point.
            var applicationLifetime = serviceProvider.GetRequiredService<Microsoft.AspNetCore.Hosting.IApplicationLifetime>();

            return new RegisterFeatureFilter<IRestartHostFeature>(
                new RestartHostFeature(tcs => restartRequestHandler(applicationLifetime, tcs)));
        });
    }

	public static IServiceCollection AddRestartHostFeature(
	    this IServiceCollection self,
	    Action<IHostApplicationLifetime, TaskCompletionSource<object?>> restartRequestHandler)
    {
	    return self.AddTransient<IStartupFilter>(serviceProvider =>
	    {
		    var applicationLifetime = serviceProvider.GetRequiredService<IHostApplicationLifetime>();

		    return new RegisterFeatureFilter<IRestartHostFeature>(
			    new RestartHostFeature(tcs => restartRequestHandler(applicationLifetime, tcs)));
	    });
    }
}
