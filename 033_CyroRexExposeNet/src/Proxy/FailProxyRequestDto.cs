/*
 * Request body reporting that a proxied request for a subdomain failed, with a reason and a
 * secret.
 */
using CyroRex.Expose.Net.Subdomains;

namespace CyroRex.Expose.Net.Proxy;

public sealed record FailProxyRequestDto
{
    public required SubdomainName Subdomain { get; init; }
    public required ProxyRequestId RequestId { get; init; }
    public required ProxyFailureReason Reason { get; init; }
    public required string Secret { get; init; }
}
