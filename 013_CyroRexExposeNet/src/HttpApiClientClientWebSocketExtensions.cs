/*
 * Reports whether a client WebSocket is in a state where a close handshake can still be started or
 * finished.
 */
using System.Net.WebSockets;

namespace CyroRex.Expose.Net;

internal static class HttpApiClientClientWebSocketExtensions
{
    /// <summary>
    /// Open, CloseSent and CloseReceived all return true; None, Connecting, Closed and Aborted
    /// return false.
    /// </summary>
    public static bool CanClose(this ClientWebSocket self)
    {
        var state = self.State;
        return state == WebSocketState.Open ||
               state == WebSocketState.CloseSent ||
               state == WebSocketState.CloseReceived;
    }
}
