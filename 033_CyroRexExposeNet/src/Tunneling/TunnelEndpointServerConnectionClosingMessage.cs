/*
 * Wraps a TunnelEndpointServerConnectionClosingNotification payload as an endpoint message named
 * "cc", the tag that JSON deserialization maps to this type.
 */
namespace CyroRex.Expose.Net.Tunneling;

public sealed class TunnelEndpointServerConnectionClosingMessage
    : TunnelEndpointMessage
{
    public TunnelEndpointServerConnectionClosingMessage(TunnelEndpointServerConnectionClosingNotification payload) :
        base("cc") => Payload = payload;

    public TunnelEndpointServerConnectionClosingNotification Payload { get; }
}
