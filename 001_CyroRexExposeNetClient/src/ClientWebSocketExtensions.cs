/*
 * Reports whether a ClientWebSocket is in a state where a close handshake can still be started or
 * completed.
 */
using System.Net.WebSockets;

namespace CyroRex.Expose.Net.Client;

internal static class ClientWebSocketExtensions
{
    public static bool CanClose(this ClientWebSocket self)
    {
        switch (self.State)
        {
            case WebSocketState.Open:
            case WebSocketState.CloseSent:
            case WebSocketState.CloseReceived:
                return true;
            default:
                return false;
        }
    }
}
