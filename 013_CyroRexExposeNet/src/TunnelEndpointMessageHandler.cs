/*
 * Turns tunnel messages into actions on a proxy request processor and reports outcomes back
 * through the tunnel client. A begin-proxy message is enqueued with the processor, and its result
 * is sent with CompleteProxyAsync. A rejected enqueue or any exception is instead sent with
 * FailProxyAsync, with a reason derived from the exception. A cancel message is forwarded to the
 * processor's Cancel. A connection-closing message is logged by reason before the supplied
 * termination callback runs.
 */
using System.Net.Http;
using System.Net.Sockets;
using CommunityToolkit.Diagnostics;
using Microsoft.Extensions.Logging;
using CyroRex.Expose.Net.Proxy;
using CyroRex.Expose.Net.Tunneling;

namespace CyroRex.Expose.Net;

internal class TunnelEndpointMessageHandler
{
    private readonly ITunnelExposeClient _client;
    private readonly ILogger _logger;

    public TunnelEndpointMessageHandler(
        ITunnelExposeClient client,
        ILogger logger)
    {
        _client = client;
        _logger = logger;
    }

    /// <summary>
    /// Rejects a null message, then handles its payload.
    /// </summary>
    public Task HandleAsync(
        TunnelEndpointBeginProxy2EndpointMessage message,
        TunnelEndpointProxyRequestProcessor requestProcessor,
        CancellationToken cancellationToken)
    {
        Guard.IsNotNull(message);

        return HandleAsync(
            message.Payload,
            requestProcessor,
            cancellationToken);
    }

    private async Task HandleAsync(
        TunnelEndpointBeginProxyRequest2 request,
        TunnelEndpointProxyRequestProcessor requestProcessor,
        CancellationToken cancellationToken)
    {
        try
        {
            // A rejected enqueue is reported to the server at once with a queue-processing
            // termination reason, so the server learns the request will not be processed.
            if (!requestProcessor.TryEnqueue(request, out var enqueueResult))
            {
                _logger.LogWarning("Begin proxy request was not enqueued");

                var reason = new ProxyTerminatedFailureReason(ProxyTerminationReason.ErrorProcessProxyRequestQueue);

                var failProxyRequestDto = new FailProxyRequestDto()
                {
                    RequestId = request.Id,
                    Secret = request.Secret,
                    Subdomain = request.Subdomain,
                    Reason = reason,
                };

                // A failure to send this report is logged and swallowed. The report in the catch
                // block below rethrows instead.
                try
                {
                    await _client.FailProxyAsync(failProxyRequestDto, cancellationToken).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Failed to fail proxy");
                }

                return;
            }

            // Waits for the processor's result for this request. The subdomain, id and secret sent
            // back come from that result.
            var result = await enqueueResult.AsTask().ConfigureAwait(false);

            var dto = new CompleteProxyRequestDto
            {
                Subdomain = result.Subdomain,
                RequestId = result.RequestId,
                Response = result.Response,
                Secret = result.Secret,
            };

            await _client.CompleteProxyAsync(dto, cancellationToken).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            // Cancellation is logged at information level and any other exception as an error.
            // Both still lead to a failure report.
            if (ex is not OperationCanceledException)
            {
                _logger.LogError(ex, "Error processing proxy request #{RequestId} for subdomain {Subdomain}", request.Id, request.Subdomain);
            }

            if (ex is OperationCanceledException)
            {
                _logger.LogInformation(ex, "Proxy request #{RequestId} for subdomain {Subdomain} was cancelled", request.Id, request.Subdomain);
            }

            // Example: a refused connection surfaces as an HttpRequestException with an inner
            // SocketException, which gives SocketErrorCode ConnectionRefused and a null
            // StatusCode. TaskCanceledException derives from OperationCanceledException, so it
            // maps to Cancelled.
            ProxyFailureReason failureReason = ex switch
            {
                HttpRequestException httpEx => new ProxyEndpointServiceFailureReason(
                    new EndpointServiceErrorFailureReasonData
                    {
                        StatusCode = httpEx.StatusCode,
                        SocketErrorCode = httpEx.InnerException is SocketException se ? se.SocketErrorCode : null,
                    },
                    httpEx.Message),
                OperationCanceledException => new ProxyTerminatedFailureReason(
                    new ProxyTerminationFailureReasonData(ProxyTerminationReason.Cancelled, cancellationToken)),
                _ => new ProxyEndpointFailureReason(ex.Message, null),
            };

            // Uses the request's own id, subdomain and secret, because no result exists on this
            // path.
            try
            {
                var failProxyRequestDto = new FailProxyRequestDto
                {
                    Subdomain = request.Subdomain,
                    RequestId = request.Id,
                    Reason = failureReason,
                    Secret = request.Secret,
                };

                await _client.FailProxyAsync(failProxyRequestDto, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception ex2)
            {
                _logger.LogWarning(ex2, "Failed to fail proxy request #{RequestId} for subdomain {Subdomain}", request.Id, request.Subdomain);

                // If the failure report itself fails, the exception escapes to the caller instead
                // of being swallowed.
                throw;
            }
        }
    }

    /// <summary>
    /// Forwards the payload to the processor's Cancel and completes synchronously. An
    /// already-canceled token throws before anything is canceled.
    /// </summary>
    public Task HandleAsync(
        TunnelEndpointCancelProxyEndpointMessage message,
        TunnelEndpointProxyRequestProcessor requestProcessor,
        CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();

        requestProcessor.Cancel(message.Payload);

        return Task.CompletedTask;
    }

    public Task HandleAsync(
        TunnelEndpointServerConnectionClosingMessage message,
        Action tryTerminateTunnelHandler,
        CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();

        // The log level follows the closing reason: information for a timeout, error for an error,
        // and warning for anything else.
        if (message.Payload.Reason == TunnelEndpointServerConnectionClosingReason.Timeout)
        {
            // When the masked timeout text is null, "(unknown)" is logged instead.
            _logger.LogInformation("Tunnel connection was closed due to timeout of {Timeout}", Mask.AsNullWhenEmpty(message.Payload.Timeout?.ToString()) ?? "(unknown)");
        }
        else if (message.Payload.Reason == TunnelEndpointServerConnectionClosingReason.Error)
        {
            _logger.LogError("Tunnel connection was closed due to an error: {Message}", Mask.AsNullWhenEmpty(message.Payload.Error?.Message) ?? "(no message)");
        }
        else
        {
            _logger.LogWarning("Tunnel connection was closed");
        }

        // The termination callback runs for every closing reason.
        tryTerminateTunnelHandler();

        return Task.CompletedTask;
    }
}
