using Microsoft.Extensions.Options;
using CyroRex.Portos.API.Middlewares;

namespace Microsoft.AspNetCore.Builder
{
    public static class DefaultFileMiddlewareExtensions
    {
        /// <summary>
        /// Answers a request that found nothing (404) outside /api and without a file extension with the given file,
        /// so a single-page application can route its own paths.
        /// </summary>
        public static IApplicationBuilder UseDefaultFile(this IApplicationBuilder app, string defaultFileName) => app
            .UseMiddleware<DefaultFileMiddleware>(Options.Create(new SinglePageApplicationOptions { DefaultFileName = defaultFileName }));
    }
}
