/*
 * Takes raw HTTP request text, parses it into a message, points it at the shared application URL
 * and lets an optional router decide whether it goes through. Denied requests get a generated
 * response; allowed ones pass through the interceptors and are then sent with the instance's own
 * HttpClient and timed. Both outcomes then get their Location header rewritten and their
 * Transfer-Encoding cleared, and the public entry point serializes the response back to raw text.
 * The instance owns its HttpClient and handler until Dispose.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.WebUtilities;
using CommunityToolkit.Diagnostics;
using CyroRex.Expose.Net.Client.Routing;

namespace CyroRex.Expose.Net.Client
{
    internal sealed class ExposeHttpClientOptions
    {
        public Uri Url { get; set; } = ExposeServer.Default.Url;
        /// <summary>
        /// When this is null, or when it returns a null task, denied requests get a default 404
        /// response.
        /// </summary>
        public DenyResponseMessageFactoryAsyncDelegate? DenyResponseMessageFactory { get; set; }
        public IWebProxy? Proxy { get; set; }
    }

    internal sealed class ExposeHttpClient : IDisposable
    {
        private readonly HttpClient _httpClient;

        private bool _disposed;

        public ExposeHttpClient(ExposeHttpClientOptions options, ILogger<ExposeHttpClient> logger)
            : this(options, logger, null)
        {
        }

        /// <summary>
        /// A handler passed in is used as it is, so options.Proxy is ignored; it is still disposed
        /// together with the HttpClient.
        /// </summary>
        internal ExposeHttpClient(ExposeHttpClientOptions options, ILogger<ExposeHttpClient> logger, HttpMessageHandler? httpMessageHandler)
        {
            Guard.IsNotNull(options);

            Url = options.Url;
            DenyResponseMessageFactory = options.DenyResponseMessageFactory;
            Logger = logger ?? throw new ArgumentNullException(nameof(logger));
            Interceptors = new HttpRequestInterceptors();

            // Redirects are not followed, so a 3xx response and its Location header come back to
            // the caller, where RewriteResponseHeaders can adjust them.
            httpMessageHandler ??= new HttpClientHandler
            {
                Proxy = options.Proxy,
                AllowAutoRedirect = false,
            };

            _httpClient = new HttpClient(httpMessageHandler, disposeHandler: true);
        }

        /// <summary>
        /// The server URL used by RewriteResponseHeaders to build the subdomain authority.
        /// </summary>
        private Uri Url { get; }
        private DenyResponseMessageFactoryAsyncDelegate? DenyResponseMessageFactory { get; }
        private ILogger Logger { get; }

        public HttpRequestInterceptors Interceptors { get; }

        public async Task<CyroRex.Expose.Net.Client.HttpResponse> PerformRequestAsync(string request, Uri sharedUrl, IExposeRouter? router, CreateProxyOptions proxyOptions, CancellationToken cancellationToken = default)
        {
            Guard.IsNotNull(proxyOptions);
            Logger.LogTrace("Performing raw HTTP request: {NewLine}{RawRequest}", Environment.NewLine, request);

            HttpRequestMessage requestMessage = HttpRequestMessageParser.Parse(request);
            // The URI is rewritten before wrapping, so the router, the interceptors and the sender
            // all see the absolute application URI.
            requestMessage = GetApplicationRequestMessage(requestMessage, sharedUrl, proxyOptions);
            var httpRequest = new HttpRequest(request, requestMessage);

            var httpResponse = await PerformRequestAsync(httpRequest, router, proxyOptions, cancellationToken).ConfigureAwait(false);
            var responseRawHttp = await HttpRequestMessageParser.SerializeAsync(httpResponse.Message, cancellationToken).ConfigureAwait(false);

            Logger.LogTrace("Received raw HTTP response: {NewLine}{RawResponse}", Environment.NewLine, responseRawHttp);

            return new CyroRex.Expose.Net.Client.HttpResponse(request, responseRawHttp, httpResponse.Message);
        }

        internal async Task<HttpResponse> PerformRequestAsync(HttpRequest request, IExposeRouter? router, CreateProxyOptions proxyOptions, CancellationToken cancellationToken = default)
        {
            // Without a router every request is allowed unchanged.
            var result = router is not null ? await router.RouteAsync(request.Message, cancellationToken).ConfigureAwait(false) : RouterRouteResult.Allow(request.Message);

            Logger.LogInformation("{Result} {Method} request to {Uri}", result.Action, result.RequestMessage.Method.Method, result.RequestMessage.RequestUri);

            HttpResponse response;

            if (result.Action is RouterAction.Deny)
            {
                // The deny path skips interceptors and sending, so RequestTime and ElapsedTime
                // stay null on this response.
                var denyResponseMessage = await CreateDenyResponseMessageAsync(request.Message, cancellationToken).ConfigureAwait(false);
                response = new HttpResponse(request.RawMessage, denyResponseMessage);
            }
            else
            {
                var context = new HttpRequestInterceptorContext(request.RawMessage, request.Message);
                await Interceptors.InvokeAsync(context, cancellationToken).ConfigureAwait(false);
                // The timestamp is taken after the interceptors have run, and ElapsedTime covers
                // only the send.
                var requestTime = DateTime.UtcNow;
                (var responseMessage, var elapsedTime) = await SendRequestToApplicationAsync(request.Message, cancellationToken).ConfigureAwait(false);
                response = new HttpResponse(request.RawMessage, responseMessage)
                {
                    RequestTime = requestTime,
                    ElapsedTime = elapsedTime,
                };
            }

            // Runs on both paths, so a Location header on a denied response is rewritten too.
            RewriteResponseHeaders(response, proxyOptions);
            response.Message.Headers.TransferEncoding.Clear();
            return response;
        }

        private Task<HttpResponseMessage> CreateDenyResponseMessageAsync(HttpRequestMessage requestMessage, CancellationToken cancellationToken)
        {
            // The null-coalescing covers both a missing factory and a factory that returns a null
            // task.
            return DenyResponseMessageFactory?.Invoke(requestMessage, cancellationToken)
                ?? Task.FromResult(CreateDefaultDenyResponseMessage(requestMessage));
        }

        private static HttpResponseMessage CreateDefaultDenyResponseMessage(HttpRequestMessage requestMessage)
        {
            const HttpStatusCode statusCode = HttpStatusCode.NotFound;

            return new HttpResponseMessage(statusCode)
            {
                RequestMessage = requestMessage,
                ReasonPhrase = ReasonPhrases.GetReasonPhrase((int)statusCode),
            };
        }

        internal HttpRequestMessage GetApplicationRequestMessage(HttpRequestMessage requestMessage, Uri sharedUrl, CreateProxyOptions proxyOptions)
        {
            var forceHttps = false;

            // If the host cannot be parsed, forceHttps stays false and the request keeps the shared
            // URL's scheme.
            if (HttpHelper.TryParseHttpHost(proxyOptions.Host, out var original))
            {
                // For example, a host that parses with scheme https, or with port 443, forces
                // HTTPS even when the shared URL is plain http.
                forceHttps = original.Scheme == Uri.UriSchemeHttps || original.Port == 443;
            }

            requestMessage.RequestUri = CreateRequestUri(sharedUrl, requestMessage.RequestUri, forceHttps);
            return requestMessage;
        }

        private static Uri CreateRequestUri(Uri hostAndPort, Uri? request, bool forceHttps)
        {
            if (!hostAndPort.IsAbsoluteUri)
            {
                throw new ArgumentException("Expecting absolute URI.", nameof(hostAndPort));
            }

            if (request is not null && request.IsAbsoluteUri)
            {
                throw new ArgumentException("Expecting relative URI.", nameof(request));
            }

            (PathString path, QueryString queryString) = UriHelper.ParsePathAndQueryString(request?.OriginalString);

            var uriBuilder = new UriBuilder(hostAndPort)
            {
                Path = path,
                Query = queryString.ToUriComponent(),
            };

            if (forceHttps)
            {
                uriBuilder.Scheme = Uri.UriSchemeHttps;
                // Port 443 replaces whatever port the shared URL had.
                uriBuilder.Port = 443;
            }

            return uriBuilder.Uri;
        }

        private async Task<(HttpResponseMessage Response, TimeSpan Time)> SendRequestToApplicationAsync(HttpRequestMessage requestMessage, CancellationToken cancellationToken)
        {
            Guard.IsNotNull(requestMessage);

            Logger.LogDebug("Sending HTTP request to application at '{RequestUrl}'", requestMessage.RequestUri?.ToString());
            var sw = System.Diagnostics.Stopwatch.StartNew();

            // ResponseContentRead buffers the whole body before returning, so the stopwatch
            // includes the body download.
            var responseMessage = await _httpClient.SendAsync(requestMessage, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);

            sw.Stop();
            Logger.LogDebug("Got response from {RequestUrl} in {ElapsedMilliseconds}ms", requestMessage.RequestUri?.ToString(), sw.ElapsedMilliseconds);

            return (responseMessage, sw.Elapsed);
        }

        private void RewriteResponseHeaders(HttpResponse response, CreateProxyOptions proxyOptions)
        {
            var locationHeaderValue = response.Message.Headers.Location?.ToString();

            if (locationHeaderValue is null)
            {
                return;
            }

            // A case-sensitive substring test, so a Location that spells the host differently is
            // left unchanged.
            if (!locationHeaderValue.Contains(proxyOptions.Host))
            {
                return;
            }

            // The replacement is the authority of the subdomain URL, so only host and port are
            // spliced in where the host text stood.
            var sharedUrl = UriHelper.GetSubdomainUrl(Url, proxyOptions.Subdomain).Authority;

            locationHeaderValue = locationHeaderValue.Replace(proxyOptions.Host, sharedUrl);

            response.Message.Headers.Location = new Uri(locationHeaderValue);
        }

        /// <summary>
        /// Safe to call more than once; only the first call disposes the HttpClient and, through
        /// disposeHandler, its handler.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _httpClient.Dispose();
            _disposed = true;
        }

        internal sealed record HttpRequest(string RawMessage, HttpRequestMessage Message);

        /// <summary>
        /// Separate from the public HttpResponse: it holds the parsed message with the raw request,
        /// and RequestTime and ElapsedTime are set only when the request was actually sent.
        /// </summary>
        internal sealed record HttpResponse
        {
            public HttpResponse(string rawHttpRequest, HttpResponseMessage message)
            {
                RawHttpRequest = rawHttpRequest;
                Message = message;
            }

            public string RawHttpRequest { get; }
            public HttpResponseMessage Message { get; }
            public DateTime? RequestTime { get; init; }
            public TimeSpan? ElapsedTime { get; init; }
        }
    }
}
