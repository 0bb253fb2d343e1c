/*
 * Version-one completion body whose response is raw bytes passed through a custom JSON converter.
 * Its rate-limit measure is that byte count plus one request.
 */
using CyroRex.Expose.Net.RateLimiting;
using CyroRex.Expose.Net.Serialization.Converters;
using CyroRex.Expose.Net.Subdomains;
using Newtonsoft.Json;

namespace CyroRex.Expose.Net.Proxy.V1;

public sealed record CompleteProxyRequestDto : IRateLimitMeasurable
{
    public CompleteProxyRequestDto()
    {
        // Response is the only member not marked required. When a caller or the JSON leaves it
        // unset, it stays empty and Measure reports a size of 0.
        Response = ReadOnlyMemory<byte>.Empty;
    }

    public required SubdomainName Subdomain { get; init; }
    public required ProxyRequestId RequestId { get; init; }

    [JsonConverter(typeof(ReadOnlyMemoryByteBase64Converter))]
    public ReadOnlyMemory<byte> Response { get; init; }
    public required string Secret { get; init; }

    RateLimitMeasure IRateLimitMeasurable.Measure()
    {
        // For example, a 1024-byte response measures as size 1024 and count 1.
        return new RateLimitMeasure(Response.Length, 1);
    }
}
