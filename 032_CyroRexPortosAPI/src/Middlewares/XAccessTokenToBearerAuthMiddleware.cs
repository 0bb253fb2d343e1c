/*
 * Copies an X-Access-Token header into the Authorization header as a Bearer token, so later
 * middleware sees it, replacing any Authorization value already present.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using System;
using System.Threading.Tasks;

namespace CyroRex.Portos.API.Middlewares
{
    public class XAccessTokenToBearerAuthMiddleware
    {
        private const string XAccessTokenHeader = "X-Access-Token";
        private readonly RequestDelegate next;

        public XAccessTokenToBearerAuthMiddleware(RequestDelegate next)
        {
            this.next = next ?? throw new ArgumentNullException(nameof(next));
        }

        public async Task Invoke(HttpContext httpContext)
        {
            bool hasXAccessTokenHeader = httpContext.Request.Headers.TryGetValue(XAccessTokenHeader, out var xAccessTokenValues);
            if (hasXAccessTokenHeader && !StringValues.IsNullOrEmpty(xAccessTokenValues))
            {
                // StringValues joins several header values with commas, so values a and b give
                // "Bearer a,b".
                httpContext.Request.Headers["Authorization"] = $"Bearer {xAccessTokenValues}";
            }

            await next(httpContext);
        }
    }
}
