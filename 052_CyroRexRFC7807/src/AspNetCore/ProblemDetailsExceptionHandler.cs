using System;
using System.Linq;
using System.Threading.Tasks;
using CyroRex.RFC7807;
using CyroRex.RFC7807.AspNetCore;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.Net.Http.Headers;

namespace CyroRex.RFC7807.AspNetCore
{
    /// <summary>
    /// Turns an exception thrown by a later middleware into a problem details response, by the
    /// mappings in <see cref="ProblemDetailsOptions"/>. An exception that no mapping takes, or one
    /// thrown after the response has started, is thrown on.
    /// </summary>
    public sealed class ProblemDetailsExceptionHandlerMiddleware
    {
        private readonly RequestDelegate _next;
        private readonly IOptions<ProblemDetailsOptions> _options;
        private readonly ILogger<ProblemDetailsExceptionHandlerMiddleware> _logger;

        public ProblemDetailsExceptionHandlerMiddleware(RequestDelegate next, IOptions<ProblemDetailsOptions> options, ILogger<ProblemDetailsExceptionHandlerMiddleware> logger)
        {
            _next = next ?? throw new ArgumentNullException(nameof(next));
            _options = options ?? throw new ArgumentNullException(nameof(options));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public async Task Invoke(HttpContext context)
        {
            // The exception filter lets exceptions through once the response has started, because
            // status and headers can then no longer change.
            try
            {
                await _next(context).ConfigureAwait(false);
            }
            catch (Exception exception) when (!context.Response.HasStarted)
            {
                // Cleared first, so headers a mapping sets (WWW-Authenticate) reach the client.
                context.Response.Clear();

                // throw keeps the original stack trace. By this point the response has already
                // been cleared.
                if (!_options.Value.Mapping.TryMap(exception, context, out var problemDetails))
                    throw;

                _logger.LogDebug(exception, "Exception mapped to problem details {ProblemDetailsType}", problemDetails.GetType().Name);

                // The hook runs after mapping and before writing, so it can adjust the problem
                // details or the response.
                _options.Value.CustomizeProblemDetailsHandler?.Invoke(context, problemDetails, exception, _logger);

                await context.WriteProblemDetailsAsync(problemDetails, _options.Value).ConfigureAwait(false);
            }
        }
    }
}

namespace Microsoft.AspNetCore.Http
{
    /// <summary>
    /// Declared in Microsoft.AspNetCore.Http so the extension is in scope wherever that namespace
    /// is imported.
    /// </summary>
    public static class ProblemDetailsHttpContextExtensions
    {
        /// <summary>
        /// Writes the problem details as JSON with the MVC serializer settings, with its status (500
        /// when it has none) and the first media type of the options that the request accepts.
        /// </summary>
        public static Task WriteProblemDetailsAsync(this HttpContext context, IProblemDetails problemDetails) =>
            context.WriteProblemDetailsAsync(problemDetails, context.RequestServices.GetService<IOptions<CyroRex.RFC7807.AspNetCore.ProblemDetailsOptions>>()?.Value ?? new CyroRex.RFC7807.AspNetCore.ProblemDetailsOptions());

        internal static Task WriteProblemDetailsAsync(this HttpContext context, IProblemDetails problemDetails, CyroRex.RFC7807.AspNetCore.ProblemDetailsOptions options)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));
            if (problemDetails == null)
                throw new ArgumentNullException(nameof(problemDetails));

            var accepted = context.Request.GetTypedHeaders().Accept;
            var contentType = options.ContentTypes.FirstOrDefault(contentType =>
                    accepted != null && accepted.Any(accept => contentType.IsSubsetOf(accept)))
                ?? options.ContentTypes.FirstOrDefault()
                ?? MediaTypeHeaderValue.Parse(ProblemDetailsDefaults.ProblemJsonMediaType);

            // When MVC Newtonsoft options are not registered, the settings are null and
            // JsonConvert falls back to its defaults.
            var serializerSettings = context.RequestServices.GetService<IOptions<MvcNewtonsoftJsonOptions>>()?.Value.SerializerSettings;
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(problemDetails, serializerSettings);

            context.Response.StatusCode = problemDetails.Status ?? StatusCodes.Status500InternalServerError;
            // MediaType.Value holds the type without parameters, so only this charset parameter is
            // sent.
            context.Response.ContentType = contentType.MediaType.Value + "; charset=utf-8";
            return context.Response.WriteAsync(json);
        }
    }
}

namespace Microsoft.Extensions.DependencyInjection
{
    public static class ProblemDetailsExceptionHandlerServiceCollectionExtensions
    {
        /// <summary>
        /// configure is optional. The options are registered either way, so the middleware can
        /// always resolve them.
        /// </summary>
        public static IServiceCollection AddProblemDetailsExceptionHandler(this IServiceCollection services, Action<CyroRex.RFC7807.AspNetCore.ProblemDetailsOptions> configure = null)
        {
            if (services == null)
                throw new ArgumentNullException(nameof(services));

            var builder = services.AddOptions<CyroRex.RFC7807.AspNetCore.ProblemDetailsOptions>();
            if (configure != null)
                builder.Configure(configure);

            return services;
        }
    }
}

namespace Microsoft.AspNetCore.Builder
{
    public static class ProblemDetailsExceptionHandlerApplicationBuilderExtensions
    {
        /// <summary>
        /// Only exceptions from middleware added after this call are handled, so it belongs early
        /// in the pipeline.
        /// </summary>
        public static IApplicationBuilder UseProblemDetailsExceptionHandler(this IApplicationBuilder app)
        {
            if (app == null)
                throw new ArgumentNullException(nameof(app));

            return app.UseMiddleware<ProblemDetailsExceptionHandlerMiddleware>();
        }
    }
}
