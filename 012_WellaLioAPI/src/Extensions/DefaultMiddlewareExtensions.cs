/*
 * Registers the single-page fallback middleware, either from a file path and cache flag or from a
 * prepared options object.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Options;
using WellaLio.API.Middlewares;

namespace WellaLio.API.Extensions;

public static class DefaultMiddlewareExtensions
{
	public static IApplicationBuilder UseDefaultFile(this IApplicationBuilder app, string defaultFilePath, bool disableCache)
	{
		SinglePageApplicationOptions opts = new()
		{
			DefaultFileName = defaultFilePath,
			DisableCacheForDefaultFile = disableCache
		};
		return app.UseDefaultFile(opts);
	}

	/// <summary>
	/// The middleware constructor validates these options, so a path that is empty or lacks a
	/// leading slash fails when the pipeline is built.
	/// </summary>
	public static IApplicationBuilder UseDefaultFile(this IApplicationBuilder app, SinglePageApplicationOptions opts) => app
		.UseMiddleware<DefaultFileMiddleware>(Options.Create(opts));
}
