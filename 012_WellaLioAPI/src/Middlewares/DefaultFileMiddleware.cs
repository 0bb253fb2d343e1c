/*
 * Serves a single-page app's default file for unknown client routes. Each request first passes
 * down the pipeline. If it ends in 404, is neither a file nor an /api request, and no response has
 * started, the path is rewritten to the default file and the rest of the pipeline runs again.
 * Cache headers can be disabled for the root and for the default file.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;

namespace WellaLio.API.Middlewares;

public sealed class DefaultFileMiddleware
{
	private readonly IOptions<SinglePageApplicationOptions> options;
	private readonly RequestDelegate next;

	public DefaultFileMiddleware(RequestDelegate next, IOptions<SinglePageApplicationOptions> options)
	{
		this.next = next ?? throw new ArgumentNullException(nameof(next));
		this.options = options ?? throw new ArgumentNullException(nameof(options));
		Validate(options.Value);
	}

	public async Task Invoke(HttpContext context)
	{
		if (context is null) throw new ArgumentNullException(nameof(context));
		SinglePageApplicationOptions opts = options.Value;

		if (opts.DisableCacheForDefaultFile)
		{
			bool isDefaultFileRequested = context.Request.Path == "/"
				|| context.Request.Path == opts.DefaultFileName;
			if (isDefaultFileRequested)
			{
				DisableCache(context);
			}
		}

		await next.Invoke(context).ConfigureAwait(false);

		// Only a 404 can trigger the fallback. For example, "/orders/5" returning 404 is served
		// the default file instead, while "/app.js" and "/api/x" keep their 404.
		if (context.Response.StatusCode != /* not found */ 404) return;

		// Url "/" doesn't have extension.
		bool isFileRequest = context.Request.Path == null || Path.HasExtension(context.Request.Path);

		// The the URL is API call.
		bool isApiRequest = context.Request.Path.StartsWithSegments("/api", StringComparison.Ordinal);

		if (isFileRequest || isApiRequest) return;
		if (context.Response.HasStarted) return;

		// Clears headers left by the failed attempt; the cache headers set above are set again below.
		context.Response.Headers.Clear();
		// Resets the 404 from the first pass before the default file is served.
		context.Response.StatusCode = /* OK */ 200;
		if (opts.DisableCacheForDefaultFile)
		{
			DisableCache(context);
		}
		context.Request.Path = options.Value.DefaultFileName;
		await next.Invoke(context).ConfigureAwait(false);
	}

	private static void DisableCache(HttpContext context)
	{
		context.Response.GetTypedHeaders().CacheControl = new Microsoft.Net.Http.Headers.CacheControlHeaderValue
		{
			NoCache = true,
			NoStore = true
		};
	}

	private static void Validate(SinglePageApplicationOptions opts)
	{
		if (opts is null) throw new ArgumentNullException(nameof(opts));

		if (string.IsNullOrEmpty(opts.DefaultFileName))
		{
			throw new ArgumentException($"{opts.DefaultFileName} can not be empty.", nameof(opts));
		}

		if (!opts.DefaultFileName.StartsWith("/", StringComparison.Ordinal))
		{
			throw new FormatException($"{opts.DefaultFileName} must starts with /.");
		}
	}
}
