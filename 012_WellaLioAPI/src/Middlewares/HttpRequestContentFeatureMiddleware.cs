/*
 * Lets later request handlers read the raw request body as text without consuming it. When the
 * configured Filter returns true for a request, the middleware enables buffering and attaches an
 * IHttpRequestContentFeature; each read through that feature returns the body and rewinds the
 * stream. Otherwise no feature is set. AddHttpRequestContentFeature registers the filter options
 * and UseHttpRequestContentFeature adds the middleware, which must run before anything that reads
 * the body.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace WellaLio.API.Middlewares
{
    internal sealed class HttpRequestContentFeature : IHttpRequestContentFeature
    {
        private readonly System.Func<Task<string>> _contentAsyncFactory;

        public HttpRequestContentFeature(string content)
            : this(() => Task.FromResult(content))
        {
        }

        public HttpRequestContentFeature(System.Func<Task<string>> contentFactory)
        {
            _contentAsyncFactory = contentFactory;
        }

        public Task<string> GetContentAsync() => _contentAsyncFactory();
    }

    internal sealed class HttpRequestContentFeatureOptions
    {
        public System.Func<HttpContext, Task<bool>> Filter { get; set; }
    }

    internal sealed class HttpRequestContentFeatureMiddleware
    {
        private readonly RequestDelegate _next;
        private readonly IOptions<HttpRequestContentFeatureOptions> _options;

        public HttpRequestContentFeatureMiddleware(RequestDelegate next, IOptions<HttpRequestContentFeatureOptions> options)
        {
            _next = next;
            _options = options;
        }

        public async Task Invoke(HttpContext context)
        {
            // With no Filter configured, the feature is off for every request.
            bool enabled = await (_options.Value.Filter?.Invoke(context) ?? Task.FromResult(false));
            if (!enabled)
            {
                await _next(context);
                return;
            }

            // Buffering makes the body seekable, and the rewind to position 0 after each read
            // depends on it.
            context.Request.EnableBuffering();

            // The body is read only when GetContentAsync is called. It is read from the stream's
            // current position to the end and decoded as UTF-8 unless a byte order mark names
            // another encoding.
            var feature = new HttpRequestContentFeature(async () =>
            {
                // Disposing this reader leaves the request body stream open.
                using var reader = new System.IO.StreamReader(context.Request.Body, System.Text.Encoding.UTF8, true, 1024, leaveOpen: true);

                string content = await reader.ReadToEndAsync();

                // Rewinding lets model binding or a second caller read the full body again.
                context.Request.Body.Position = 0;

                return content;
            });
            context.Features.Set<IHttpRequestContentFeature>(feature);

            await _next(context);
        }
    }

    public static class HttpRequestContentFeatureMiddlewareExtensions
    {
        internal static Microsoft.Extensions.DependencyInjection.IServiceCollection AddHttpRequestContentFeature(this Microsoft.Extensions.DependencyInjection.IServiceCollection self, System.Action<HttpRequestContentFeatureOptions> configure = null)
        {
            var optionsBuilder = self.AddOptions<HttpRequestContentFeatureOptions>();
            if (configure is not null)
                optionsBuilder.Configure(configure);

            return self;
        }

        public static Microsoft.AspNetCore.Builder.IApplicationBuilder UseHttpRequestContentFeature(this Microsoft.AspNetCore.Builder.IApplicationBuilder builder)
        => builder.UseMiddleware<HttpRequestContentFeatureMiddleware>();
    }
}
