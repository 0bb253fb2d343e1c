using CyroRex.Expose.Net.Proxy;

namespace CyroRex.Expose.Net;

/// <summary>
/// Reports the outcome of a proxied request back to the tunnel server.
/// </summary>
internal interface ITunnelExposeClient
{
    Task CompleteProxyAsync(CompleteProxyRequestDto request, CancellationToken cancellationToken = default);

    Task FailProxyAsync(FailProxyRequestDto request, CancellationToken cancellationToken = default);
}
