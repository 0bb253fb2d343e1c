/*
 * Runs the rest of the request pipeline first and then calls an optional handler from
 * HttpLoggingOptions, so the handler sees the finished response. The handler is read once, when
 * the middleware is built, and a null handler is replaced by a completed task. A failure inside
 * the handler is logged and swallowed. An exception from the pipeline itself propagates and skips
 * the handler.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace WellaLio.API.Logging
{
    public class HttpLoggingOptions
    {
        public Func<HttpContext, Task> OnResponseCompleted { get; set; }
    }

    public class HttpLoggingMiddleware
    {
        private readonly RequestDelegate _next;
        private readonly ILogger<HttpLoggingMiddleware> _logger;
        private readonly Func<HttpContext, Task> _onResponseCompleted;

        public HttpLoggingMiddleware(RequestDelegate next, IOptions<HttpLoggingOptions> options, ILogger<HttpLoggingMiddleware> logger)
        {
            if (options == null)
                throw new ArgumentNullException(nameof(options));

            _next = next;
            _logger = logger;
            _onResponseCompleted = options.Value.OnResponseCompleted;
        }

        public async Task InvokeAsync(HttpContext context)
        {
            await _next(context);

            try
            {
                await (_onResponseCompleted?.Invoke(context) ?? Task.CompletedTask).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Failed to invoke {nameof(HttpLoggingOptions.OnResponseCompleted)} handler");
            }
        }
    }
}
