/*
 * Presents HEAD requests to the downstream pipeline as GET, then restores HEAD and clears the
 * response body. The status code, the headers and the content length the GET produced are kept.
 * This lets handlers registered only for GET also answer HEAD.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace CyroRex.Portos.API.Middlewares
{
    internal sealed class HeadMiddleware
    {
        private readonly RequestDelegate next;

        public HeadMiddleware(RequestDelegate next)
        {
            this.next = next ?? throw new ArgumentNullException(nameof(next));
        }

        public async Task Invoke(HttpContext httpContext)
        {
            var isHeadMethodSubstituted = false;

            if (httpContext.Request.Method == HttpMethod.Head.Method)
            {
                httpContext.Request.Method = HttpMethod.Get.Method;
                // The flag records the swap, so only requests that arrived as HEAD get the
                // post-processing.
                isHeadMethodSubstituted = true;
            }

            await this.next.Invoke(httpContext);

            if (isHeadMethodSubstituted)
            {
                httpContext.Request.Method = HttpMethod.Head.Method;
                var originalContentLength = httpContext.Response.ContentLength;
                var originalStatusCode = httpContext.Response.StatusCode;
                // Status and headers are copied out first because Clear wipes them along with the
                // body.
                var originalHeaders = httpContext.Response.Headers.ToArray();
                // Clear throws if the response has already started, for example if the downstream
                // handler flushed its body.
                httpContext.Response.Clear();

                httpContext.Response.StatusCode = originalStatusCode;
                foreach (var header in originalHeaders)
                {
                    httpContext.Response.Headers[header.Key] = header.Value;
                }

                // Content-Length is reapplied from the value captured before Clear.
                httpContext.Response.Headers.ContentLength = originalContentLength;
            }
        }
    }
}
