/*
 * Wraps a TunnelEndpointCancelProxyRequest as an endpoint message named "cp", the tag used as its
 * JSON type discriminator.
 */
namespace CyroRex.Expose.Net.Tunneling;

public sealed class TunnelEndpointCancelProxyEndpointMessage
    : TunnelEndpointMessage
{
    public TunnelEndpointCancelProxyEndpointMessage(TunnelEndpointCancelProxyRequest payload) : base("cp") =>
        Payload = payload;

    public TunnelEndpointCancelProxyRequest Payload { get; }
}
