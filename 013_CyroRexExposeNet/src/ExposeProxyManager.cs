/*
 * Forwards requests that arrive through the tunnel to the local application and returns its
 * response. The public PerformRequestAsync converts an HttpRequest into an HttpRequestMessage and
 * retargets it at sharedUrl, then hands it to the internal overload. That overload asks the
 * optional router whether to allow the request; if allowed, it runs the interceptors, adds
 * identifying headers and sends, otherwise it builds a deny response. A single HttpClient owned by
 * the instance sends requests without following redirects, and Location headers that point at the
 * application are rewritten back to the public host before the response is returned.
 */
using CommunityToolkit.Diagnostics;
using Microsoft.Extensions.Logging;
using CyroRex.Expose.Net.Routing;
using CyroRex.Expose.Net.Tunneling;
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Expose.Net;

internal sealed class ExposeProxyManager : IDisposable
{
    /// <summary>
    /// Created with disposeHandler true, so disposing it in Dispose also disposes the handler. Its
    /// timeout is infinite, so no HttpClient-level limit applies and cancellation comes from the
    /// token.
    /// </summary>
    private readonly HttpClient _httpClient;

    /// <summary>
    /// An allowed request sent through the public overload raises this twice: once in
    /// SendRequestToApplicationAsync with the application round-trip time, and once at the end with
    /// the whole operation's time. A denied request raises it once.
    /// </summary>
    public event Action<HttpRequestCompleted>? RequestCompleted;

    public ExposeProxyManager(ExposeProxyManagerOptions options, ILogger<ExposeProxyManager> logger)
        : this(options, logger, null)
    { }

    /// <summary>
    /// The handler parameter allows injecting a message handler. When it is null, an
    /// HttpClientHandler is built with the configured proxy and auto-redirect turned off, so 3xx
    /// responses come back to the caller instead of being followed.
    /// </summary>
    internal ExposeProxyManager(ExposeProxyManagerOptions options, ILogger<ExposeProxyManager> logger, HttpMessageHandler? httpMessageHandler)
    {
        Guard.IsNotNull(options);

        Url = options.Url;
        DenyResponseMessageFactory = options.DenyResponseMessageFactory;
        Logger = logger ?? throw new ArgumentNullException(nameof(logger));

        Interceptors = new HttpRequestInterceptors();
        httpMessageHandler ??= new HttpClientHandler()
        {
            Proxy = options.Proxy,
            AllowAutoRedirect = false
        };

        _httpClient = new HttpClient(httpMessageHandler, true)
        {
            Timeout = Timeout.InfiniteTimeSpan,
        };
    }

    public HttpRequestInterceptors Interceptors { get; }

    private Uri Url { get; }

    private DenyResponseMessageFactoryAsyncDelegate? DenyResponseMessageFactory { get; }

    private ILogger Logger { get; }

    /// <summary>
    /// Performs a request by converting the given <see cref="HttpRequest" /> into an
    /// <see cref="HttpRequestMessage" />. Delegates to
    /// <see
    ///     cref="PerformRequestAsync(ProxyRequest, Uri, IExposeRouter?, CancellationToken)" />
    /// .
    /// </summary>
    /// <param name="id">The identifier of the proxied request.</param>
    /// <param name="request">The HTTP request to proxy.</param>
    /// <param name="sharedUrl">
    /// The URL of the application to make the HTTP
    /// request to.
    /// </param>
    /// <param name="router">The optional router deciding whether the request is allowed.</param>
    /// <param name="cancellationToken">
    /// The <see cref="CancellationToken" /> for
    /// cancelling the operation.
    /// </param>
    /// <returns>The <see cref="HttpResponseMessage" /> of the request.</returns>
    public async Task<HttpResponseMessage> PerformRequestAsync(
        CyroRex.Expose.Net.Proxy.ProxyRequestId id,
        HttpRequest request,
        Uri sharedUrl,
        IExposeRouter? router,
        CancellationToken cancellationToken = default)
    {
        Logger.LogTrace("Performing raw HTTP request:{NewLine}{RawRequest}", System.Environment.NewLine, request);

        // The timing starts before conversion, so the event raised below covers routing,
        // interceptors and the send, not just the application round-trip.
        var requestedAt = DateTime.UtcNow;
        var sw = Stopwatch.StartNew();

        // The message is retargeted in place before the ProxyRequest is built, so the router and
        // interceptors see the application URL and Host rather than the incoming ones.
        var requestMessage = request.ToHttpRequestMessage();
        requestMessage = GetApplicationRequestMessage(requestMessage, sharedUrl);

        var proxyRequest = new ProxyRequest(id, request, requestMessage);
        var response = await PerformRequestAsync(proxyRequest, sharedUrl, router, cancellationToken).ConfigureAwait(false);

        sw.Stop();

        // Reached only when the inner call completes; an exception from routing, interceptors or
        // sending skips this event.
        RequestCompleted?.Invoke(new(requestedAt, response, sw.Elapsed));

        return response;
    }

    internal async Task<HttpResponseMessage> PerformRequestAsync(
        ProxyRequest request,
        Uri sharedUrl,
        IExposeRouter? router,
        CancellationToken cancellationToken = default)
    {
        // With no router, every request is allowed unchanged. The code below logs
        // routerResult.RequestMessage but denies or sends request.RequestMessage, so a router that
        // returns a different message changes only this log line.
        var routerResult = router is not null
            ? await router.RouteAsync(request.RequestMessage, cancellationToken).ConfigureAwait(false)
            : RouterRouteResult.Allow(request.RequestMessage);
        Logger.LogInformation("{Result} {Method} request to {Uri}",
            routerResult.Action,
            routerResult.RequestMessage.Method.Method,
            routerResult.RequestMessage.RequestUri);

        // Read from the incoming HttpRequest, not from the retargeted message, so it keeps the
        // public scheme, host and port. Both the original-host header and the Location rewrite
        // need those values.
        var originalRequestUri = request.Request.GetEncodedUri();
        HttpResponseMessage responseMessage;

        if (routerResult.Action == RouteAction.Deny)
        {
            // Denied requests skip the interceptors and the added headers and never reach the
            // application.
            responseMessage = await CreateDenyResponseMessageAsync(request.RequestMessage, cancellationToken).ConfigureAwait(false);
        }
        else
        {
            var interceptorContext = new ProxyRequestInterceptorContext(request);
            // Interceptors run before the headers below are added, so they do not see those
            // headers.
            await Interceptors.InvokeAsync(interceptorContext, cancellationToken).ConfigureAwait(false);

            var agent = Constants.Agent;

            // TryAddWithoutValidation adds the value without parsing it and returns false instead
            // of throwing when the header cannot be added.
            request.RequestMessage.Headers.TryAddWithoutValidation(DefaultHeaderNames.XExposeRequestId, request.Id.ToString());
            request.RequestMessage.Headers.TryAddWithoutValidation(DefaultHeaderNames.XExposeAgent, agent.ToString());
            request.RequestMessage.Headers.TryAddWithoutValidation(DefaultHeaderNames.Legacy.XExposedBy, agent.ToString());
            // Always written as host:port. Uri.Port supplies the scheme's default port when none
            // was given, so an https URI without a port yields host:443.
            request.RequestMessage.Headers.TryAddWithoutValidation(DefaultHeaderNames.XExposeOriginalHost, $"{originalRequestUri.Host}:{originalRequestUri.Port}");
            // Whatever User-Agent came from the client is replaced by the agent's client name and
            // version.
            request.RequestMessage.Headers.UserAgent.Clear();
            request.RequestMessage.Headers.UserAgent.Add(new ProductInfoHeaderValue(agent.Client, agent.Version.ToString()));

            responseMessage = await SendRequestToApplicationAsync(request.RequestMessage, cancellationToken).ConfigureAwait(false);
        }

        // This also runs for deny responses; the default 404 has no Location header, so it passes
        // through unchanged.
        RewriteResponseHeaders(originalRequestUri, responseMessage, sharedUrl);

        // Clears any Transfer-Encoding the application sent, so the returned response carries
        // none, whichever branch produced it.
        responseMessage.Headers.TransferEncoding.Clear();

        return responseMessage;
    }

    private bool _disposed;

    private Task<HttpResponseMessage> CreateDenyResponseMessageAsync(HttpRequestMessage requestMessage, CancellationToken cancellationToken)
    {
        // A factory that returns a null task falls back to the default 404 response, just as
        // having no factory does.
        return DenyResponseMessageFactory?.Invoke(requestMessage, cancellationToken)
            ?? Task.FromResult(CreateDefaultDenyResponseMessage(requestMessage));
    }

    private static HttpResponseMessage CreateDefaultDenyResponseMessage(HttpRequestMessage requestMessage)
    {
        // The default denial is a 404 whose reason phrase ("Not Found") comes from ASP.NET Core's
        // ReasonPhrases table.
        var status = HttpStatusCode.NotFound;

        return new HttpResponseMessage(status)
        {
            RequestMessage = requestMessage,
            ReasonPhrase = Microsoft.AspNetCore.WebUtilities.ReasonPhrases.GetReasonPhrase((int)status),
        };
    }

    internal static HttpRequestMessage GetApplicationRequestMessage(HttpRequestMessage requestMessage, Uri sharedUrl)
    {
        bool forceHttps = sharedUrl.Scheme == Uri.UriSchemeHttps || sharedUrl.Port == 443;

        requestMessage.RequestUri = CreateRequestUri(sharedUrl, requestMessage.RequestUri, forceHttps);
        // The Host header is taken from sharedUrl, so it matches the retargeted RequestUri.
        requestMessage.Headers.Host = sharedUrl.GetHostAndPortString();

        return requestMessage;
    }

    private static Uri CreateRequestUri(Uri hostAndPort, Uri? request, bool forceHttps)
    {
        // Both URIs must be absolute. A null request URI is allowed, and it leaves the path and
        // query empty.
        if (!hostAndPort.IsAbsoluteUri)
        {
            throw new ArgumentException("Expecting absolute URI.", nameof(hostAndPort));
        }

        if (request != null && !request.IsAbsoluteUri)
        {
            throw new ArgumentException("Expecting absolute URI.", nameof(request));
        }

        var path = request?.GetComponents(UriComponents.Path, UriFormat.UriEscaped);
        var query = request?.GetComponents(UriComponents.Query, UriFormat.UriEscaped);

        var requestUri = new UriBuilder(hostAndPort)
        {
            Path = path,
            Query = query,
        };

        if (forceHttps)
        {
            requestUri.Scheme = Uri.UriSchemeHttps;
            requestUri.Port = hostAndPort.Port; // This is the important part
        }

        return requestUri.Uri;
    }

    private async Task<HttpResponseMessage> SendRequestToApplicationAsync(HttpRequestMessage requestMessage, CancellationToken cancellationToken)
    {
        Guard.IsNotNull(requestMessage);

        Logger.LogDebug("Sending {Method} HTTP request to application at '{RequestUrl}'", requestMessage.Method, requestMessage.RequestUri?.ToString());

        var sw = Stopwatch.StartNew();
        var requestedAt = DateTime.UtcNow;

        HttpResponseMessage response;
        try
        {
            // ResponseContentRead buffers the whole body before the call returns, so the elapsed
            // time includes downloading it.
            response = await _httpClient.SendAsync(requestMessage, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // Failures are logged and rethrown unchanged, so RequestCompleted is not raised for
            // them.
            Logger.LogError(ex, "Failed to send the HTTP request");

            throw;
        }

        sw.Stop();

        var requestCompleted = new HttpRequestCompleted(requestedAt, response, sw.Elapsed);
        RequestCompleted?.Invoke(requestCompleted);

        Logger.LogDebug("Got response with status code {StatusCode} from {RequestUrl} in {ElapsedMilliseconds}ms", response.StatusCode, requestMessage.RequestUri?.ToString(), sw.ElapsedMilliseconds);

        return response;
    }

    private void RewriteResponseHeaders(Uri originalRequestUri, HttpResponseMessage response, Uri sharedUrl)
    {
        var location = response.Headers.Location?.ToString();

        if (location is null)
        {
            return;
        }

        if (!location.Contains(sharedUrl.ToString()))
        {
            return;
        }

        var uri = new UriBuilder(location)
        {
            Scheme = originalRequestUri.Scheme,
            Host = originalRequestUri.Host,
            Port = originalRequestUri.Port,
        };

        response.Headers.Location = uri.Uri;
    }

    public void Dispose()
    {
        // A second call returns early, so the HttpClient and the handler it owns are disposed only
        // once.
        if (_disposed)
        {
            return;
        }

        _httpClient.Dispose();
        _disposed = true;
    }
}
