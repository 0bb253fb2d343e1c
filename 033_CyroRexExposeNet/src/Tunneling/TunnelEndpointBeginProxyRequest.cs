/*
 * Request to begin proxying for a subdomain under a proxy request id, carrying the raw request
 * bytes, the request URL, a shared URL and a secret.
 */
using Newtonsoft.Json;
using CyroRex.Expose.Net.Proxy;
using CyroRex.Expose.Net.Serialization.Converters;
using CyroRex.Expose.Net.Subdomains;

namespace CyroRex.Expose.Net.Tunneling;

public record TunnelEndpointBeginProxyRequest
{
    public required SubdomainName Subdomain { get; init; }
    
    public required ProxyRequestId Id { get; init; }
    
    /// <summary>
    /// Binary Application.Layer.7 Request 
    /// </summary>
    [JsonConverter(typeof(ReadOnlyMemoryByteBase64Converter))]
    public required ReadOnlyMemory<byte> Request { get; init; }
    
    public required Uri RequestUrl { get; init; }
    
    public required Uri SharedUrl { get; init; }
    
    public required string Secret { get; init; }
}
