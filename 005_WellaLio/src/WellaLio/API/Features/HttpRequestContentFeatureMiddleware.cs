/*
 * Reads the whole request body into a string, rewinds the stream and publishes the text as a
 * feature on the context before calling the next middleware, so later components can still read
 * the body from the start.
 */
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace WellaLio.API.Features
{
    /// <summary>
    /// Represents the middleware that registers <see cref="IHttpRequestContentFeature"/> into <see cref="HttpContext"/>.
    /// </summary>
    internal sealed class HttpRequestContentFeatureMiddleware
    {
        private readonly RequestDelegate _next;

        public HttpRequestContentFeatureMiddleware(RequestDelegate next)
        {
            _next = next;
        }

        public async Task Invoke(HttpContext context)
        {
            // Buffering makes the body seekable; without it, setting Position back to 0 below
            // would throw.
            context.Request.EnableBuffering();

            using var reader = new StreamReader(context.Request.Body);
            var requestContent = await reader.ReadToEndAsync().ConfigureAwait(false);
            context.Request.Body.Position = 0;

            var feature = new DefaultHttpRequestContentFeature(requestContent);
            context.Features.Set<IHttpRequestContentFeature>(feature);

            await _next(context).ConfigureAwait(false);
        }
    }
}
