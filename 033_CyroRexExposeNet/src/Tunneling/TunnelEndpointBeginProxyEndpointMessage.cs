/*
 * Wraps the older TunnelEndpointBeginProxyRequest payload under the name "bp". It is marked
 * obsolete in favour of the "bp2" message, which carries TunnelEndpointBeginProxyRequest2.
 */
namespace CyroRex.Expose.Net.Tunneling;

[Obsolete("Use TunnelEndpointBeginProxy2EndpointMessage instead.")]
public sealed class TunnelEndpointBeginProxyEndpointMessage
    : TunnelEndpointMessage
{
    public TunnelEndpointBeginProxyEndpointMessage(TunnelEndpointBeginProxyRequest payload) : base("bp") => Payload = payload;

    [Obsolete("Use TunnelEndpointBeginProxyRequest2 instead.")]
    public TunnelEndpointBeginProxyRequest Payload { get; }
}
