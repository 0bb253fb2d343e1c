/*
 * Reports whether a close can still be attempted: true only in the Open, CloseReceived and
 * CloseSent states, false in every other state.
 */
using System.Net.WebSockets;

namespace CyroRex.WebSockets;

internal static class WebSocketStateExtensions
{
    public static bool CanClose(this IClientWebSocket socket)
    {
        return socket.State switch
        {
            System.Net.WebSockets.WebSocketState.Open or System.Net.WebSockets.WebSocketState.CloseReceived or System.Net.WebSockets.WebSocketState.CloseSent => true,
            _ => false,
        };
    }
}
