/*
 * Runs the rest of the pipeline, and only when it answers 404 for a path that has no file
 * extension and is not under /api does it rewrite the request path to the configured default file
 * and run the pipeline a second time on the same context. The options are checked once, in the
 * constructor, so a bad DefaultFileName fails at startup rather than per request.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using System;
using System.Threading.Tasks;

namespace CyroRex.Portos.API.Middlewares
{
    public sealed class DefaultFileMiddleware
    {
        private readonly RequestDelegate next;
        private readonly IOptions<SinglePageApplicationOptions> options;

        public DefaultFileMiddleware(RequestDelegate next, IOptions<SinglePageApplicationOptions> options)
        {
            this.next = next ?? throw new ArgumentNullException(nameof(next));
            this.options = options ?? throw new ArgumentNullException(nameof(options));

            this.Validate(options.Value);
        }

        public async Task Invoke(HttpContext context)
        {
            await this.next.Invoke(context);

            // Any other status, including success, is left as the first run produced it.
            if (context.Response.StatusCode != 404)
                return;

            var requestPath = context.Request.Path;
            // A path such as /app.js, or /api/orders, keeps its 404.
            if (requestPath == null ||
                System.IO.Path.HasExtension(requestPath) ||
                requestPath.StartsWithSegments("/api"))
                return;

            // Validate guarantees this value is non-empty and starts with "/", e.g. "/index.html".
            context.Request.Path = this.options.Value.DefaultFileName;

            await this.next.Invoke(context);
        }

        private void Validate(SinglePageApplicationOptions opts)
        {
            if (opts == null)
                throw new ArgumentNullException(nameof(opts));

            if (string.IsNullOrEmpty(opts.DefaultFileName))
            {
                throw new ArgumentException($"{opts.DefaultFileName} can not be empty.", nameof(opts));
            }

            // Ordinal comparison, so only a literal slash character is accepted.
            if (!opts.DefaultFileName.StartsWith("/", StringComparison.Ordinal))
            {
                throw new FormatException($"{opts.DefaultFileName} must starts with /.");
            }
        }
    }
}
