/*
 * Request body that completes a proxied request for a subdomain with an HTTP response, checked by
 * a secret. For rate limiting it counts as one request, sized by the response.
 */
using CyroRex.Expose.Net.RateLimiting;
using CyroRex.Expose.Net.Subdomains;
using CyroRex.Expose.Net.Tunneling;

namespace CyroRex.Expose.Net.Proxy;

public sealed record CompleteProxyRequestDto : IRateLimitMeasurable
{
    public required SubdomainName Subdomain { get; init; }
    public required ProxyRequestId RequestId { get; init; }
    public required HttpResponse Response { get; init; }
    public required string Secret { get; init; }

    RateLimitMeasure IRateLimitMeasurable.Measure()
    {
        // The size comes from RateLimitMeasurableHelper.GetSize on the response, and the second
        // argument counts this as a single request.
        return new RateLimitMeasure(RateLimitMeasurableHelper.GetSize(Response), 1);
    }
}
