/*
 * Runs tunnel proxy requests through a bounded queue processor with a capacity of 1,000, which
 * calls ProcessRequestAsync for each request. TryEnqueue hands the caller a
 * BeginTunnelEndpointProxyResult carrying the task that completes with the proxied response.
 * Processing sends the request through ProxyManager with the router, logs the elapsed time,
 * converts the response and packages it with the request's subdomain, id and secret. Cancel
 * removes a request by subdomain and id, and CancelAll removes every request. Dispose also
 * disposes the proxy manager, so this processor owns it.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using CommunityToolkit.Diagnostics;
using Microsoft.Extensions.Logging;
using CyroRex.Expose.Net.Proxy;
using CyroRex.Expose.Net.Routing;
using CyroRex.Expose.Net.Subdomains;
using CyroRex.Expose.Net.Tunneling;

namespace CyroRex.Expose.Net;
internal sealed class TunnelEndpointProxyRequestProcessor
{
    private readonly QueueProcessor<TunnelEndpointBeginProxyRequest2, TunnelEndpointProxyResult> _queueProcessor;

    public TunnelEndpointProxyRequestProcessor(
        ExposeProxyManager proxyManager,
        IExposeRouter router,
        ILoggerFactory loggerFactory)
    {
        Guard.IsNotNull(proxyManager);
        Guard.IsNotNull(loggerFactory);

        ProxyManager = proxyManager;
        Router = router;
        Logger = loggerFactory.CreateLogger<TunnelEndpointProxyRequestProcessor>();

        _queueProcessor = new QueueProcessor<TunnelEndpointBeginProxyRequest2, TunnelEndpointProxyResult>(
            ProcessRequestAsync,
            Logger,
            capacity: 1_000,
            "TunnelEndpointProxyRequestProcessor");
    }


    private ILogger Logger { get; }
    private IExposeRouter Router { get; }
    private ExposeProxyManager ProxyManager { get; }


    public bool TryEnqueue(TunnelEndpointBeginProxyRequest2 request, [NotNullWhen(true)] out BeginTunnelEndpointProxyResult? result)
    {
        // When the queue processor refuses the request, result is null and false is returned;
        // otherwise result wraps the request and the queue's pending result task.
        var isEnqueued = _queueProcessor.TryEnqueue(request, out var queueResult);
        if (isEnqueued == true)
        {
            result = new BeginTunnelEndpointProxyResult(request, queueResult.ResultTask);
        }
        else
        {
            result = null;
        }

        return isEnqueued;
    }


    public void Cancel(TunnelEndpointCancelProxyRequest request)
    {
        // Subdomains are compared ignoring case, so a cancel for "App" matches a request queued
        // for "app", but the id must also match.
        _queueProcessor.Cancel(predicate: queued =>
            StringComparer.OrdinalIgnoreCase.Equals((string)queued.Subdomain, (string)request.Subdomain) &&
            queued.Id == request.Id);
    }

    public void CancelAll()
    {
        _queueProcessor.Cancel(predicate: _ => true);
    }


    private async Task<TunnelEndpointProxyResult> ProcessRequestAsync(TunnelEndpointBeginProxyRequest2 request, CancellationToken cancellationToken = default)
    {
        // The stopwatch is stopped before the response is converted, so the logged time covers
        // only the proxied HTTP call.
        var sw = Stopwatch.StartNew();
        var response = await ProxyManager.PerformRequestAsync(
            request.Id,
            request.Request,
            request.SharedUrl,
            Router,
            cancellationToken).ConfigureAwait(false);
        sw.Stop();
        Logger.LogDebug("HTTP request completed in {ElapsedMilliseconds}ms", sw.ElapsedMilliseconds);

        var httpResponse = await HttpResponse.CreateAsync(response, cancellationToken).ConfigureAwait(false);

        return new TunnelEndpointProxyResult(
            request.Subdomain,
            request.Id,
            httpResponse,
            request.Secret);
    }


    public void Dispose()
    {
        // The queue is disposed before the proxy manager that ProcessRequestAsync calls into.
        _queueProcessor.Dispose();

        ProxyManager.Dispose();
    }
}
