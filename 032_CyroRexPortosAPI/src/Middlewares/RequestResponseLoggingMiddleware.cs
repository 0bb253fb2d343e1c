/*
 * Captures each request and response for a logging callback supplied by the caller. Invoke swaps
 * the response body for a recyclable memory stream and turns on request buffering before running
 * the rest of the pipeline. It then copies the captured bytes to the real body and hands a
 * RequestResponseLoggingContext to the callback. The context reads both bodies on demand through
 * ReadStreamInChunks. The callback runs inside the block that owns the captured stream, so
 * response text is only available during that call.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using ServiceStack.Text;
using System;
using System.IO;
using System.Threading.Tasks;

namespace CyroRex.Portos.API.Middlewares
{
    public class RequestResponseLoggingMiddleware
    {
        private readonly RequestDelegate next;
        private readonly ILogger<RequestResponseLoggingMiddleware> logger;
        private readonly Action<RequestResponseLoggingContext> handler;
        private readonly RecyclableMemoryStreamManager recyclableMemoryStreamManager;

        private const int ReadChunkBufferLength = 4096;

        public RequestResponseLoggingMiddleware(
            RequestDelegate next,
            ILogger<RequestResponseLoggingMiddleware> logger,
            Action<RequestResponseLoggingContext> handler)
        {
            this.next = next;
            this.logger = logger;
            this.handler = handler;
            recyclableMemoryStreamManager = new RecyclableMemoryStreamManager();
        }

        public async Task Invoke(HttpContext httpContext)
        {
            var requestTime = DateTimeOffset.UtcNow;

            var originalBody = httpContext.Response.Body;
            using (var newResponseBody = recyclableMemoryStreamManager.GetStream())
            {
                httpContext.Response.Body = newResponseBody;
                // Buffering here, before downstream code reads the body, is what lets
                // GetRequestBody rewind and read it again afterwards.
                httpContext.Request.EnableBuffering();

                await next(httpContext);

                var responseTime = DateTimeOffset.UtcNow;

                // The stream is rewound before copying because the pipeline left its position at
                // the end, and rewound again so the context reads from the start.
                newResponseBody.Seek(0, SeekOrigin.Begin);
                // The client receives no body bytes until the whole response has been produced and
                // buffered here.
                await newResponseBody.CopyToAsync(originalBody);
                newResponseBody.Seek(0, SeekOrigin.Begin);

                var loggingContext = new RequestResponseLoggingContext(httpContext, logger, newResponseBody)
                {
                    RequestTime = requestTime,
                    ResponseTime = responseTime
                };
                // The callback is invoked synchronously, so its exceptions surface from Invoke
                // after the body has already been copied.
                handler(loggingContext);
            }
        }

        private static string ReadStreamInChunks(Stream stream)
        {
            stream.Seek(0, SeekOrigin.Begin);

            string result;
            using (var textWriter = new StringWriter())
            using (var reader = new StreamReader(stream))
            {
                var readChunk = new char[ReadChunkBufferLength];
                int readChunkLength;
                do
                {
                    // ReadBlock returns 0 only at the end, so 10000 characters are read as 4096,
                    // 4096, 1808 and a final 0, which writes nothing.
                    readChunkLength = reader.ReadBlock(readChunk, 0, ReadChunkBufferLength);
                    textWriter.Write(readChunk, 0, readChunkLength);
                } while (readChunkLength > 0);

                result = textWriter.ToString();
            }

            return result;
        }

        public class RequestResponseLoggingContext
        {
            private readonly RecyclableMemoryStreamManager recyclableMemoryStreamManager;
            private readonly MemoryStream responseBody;

            public RequestResponseLoggingContext(HttpContext httpContext, ILogger logger, MemoryStream responseBody)
            {
                HttpContext = httpContext ?? throw new ArgumentNullException(nameof(httpContext));
                Logger = logger ?? throw new ArgumentNullException(nameof(logger));
                this.responseBody = responseBody ?? throw new ArgumentNullException(nameof(responseBody));
                recyclableMemoryStreamManager = new RecyclableMemoryStreamManager();
            }

            public ILogger Logger { get; }
            public HttpContext HttpContext { get; }
            public DateTimeOffset RequestTime { get; internal set; }
            public DateTimeOffset ResponseTime { get; internal set; }

            public string GetRequestBody()
            {
                return GetRequestBody(HttpContext.Request);
            }

            public string GetResponseBody()
            {
                return ReadStreamInChunks(responseBody);
            }

            private string GetRequestBody(HttpRequest request)
            {
                request.EnableBuffering();

                using (var requestStream = recyclableMemoryStreamManager.GetStream())
                {
                    request.Body.Seek(0, SeekOrigin.Begin);
                    request.Body.CopyTo(requestStream);
                    // Rewinding leaves the request body at its start for any later reader.
                    request.Body.Seek(0, SeekOrigin.Begin);

                    return ReadStreamInChunks(requestStream);
                }
            }
        }
    }
}
