/*
 * Wraps a TunnelEndpointBeginProxyRequest2 payload as an endpoint message named "bp2", the tag
 * used as its JSON type discriminator.
 */
namespace CyroRex.Expose.Net.Tunneling;

public sealed class TunnelEndpointBeginProxy2EndpointMessage
    : TunnelEndpointMessage
{
    public TunnelEndpointBeginProxy2EndpointMessage(TunnelEndpointBeginProxyRequest2 payload) : base("bp2") => Payload = payload;

    public TunnelEndpointBeginProxyRequest2 Payload { get; }
}
