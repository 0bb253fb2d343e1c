using Microsoft.AspNetCore.Builder;

namespace WellaLio.API.Features
{
    public static class HttpRequestContentFeatureApplicationBuilderExtensions
    {
        /// <summary>
        /// Captures each request's body as <see cref="IHttpRequestContentFeature"/>, for the request
        /// and problem logging.
        /// </summary>
        public static IApplicationBuilder UseHttpRequestContentFeature(this IApplicationBuilder app) =>
            app.UseMiddleware<HttpRequestContentFeatureMiddleware>();
    }
}
