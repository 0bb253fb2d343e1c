/*
 * Begin-proxy request with the same subdomain, id, shared URL and secret as the first form, but it
 * holds a structured HttpRequest in place of raw bytes and a separate URL.
 */
using CyroRex.Expose.Net.Proxy;
using CyroRex.Expose.Net.Subdomains;

namespace CyroRex.Expose.Net.Tunneling;

public record TunnelEndpointBeginProxyRequest2
{
    public required SubdomainName Subdomain { get; init; }

    public required ProxyRequestId Id { get; init; }

    public required HttpRequest Request { get; init; }

    public required Uri SharedUrl { get; init; }

    public required string Secret { get; init; }
}
