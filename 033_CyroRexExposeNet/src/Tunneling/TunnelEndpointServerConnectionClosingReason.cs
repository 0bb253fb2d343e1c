/*
 * Reasons a tunnel endpoint server connection may be closing.
 */
namespace CyroRex.Expose.Net.Tunneling;

public enum TunnelEndpointServerConnectionClosingReason
{
    Error,
    Timeout
}
