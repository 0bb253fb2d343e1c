/*
 * Specializes the generic state context for WebSocket states, starting from the given disconnected
 * state or from WebSocketDisconnectedState.Initial when none is passed.
 */
using Microsoft.Extensions.Logging;

namespace CyroRex.WebSockets
{
    internal sealed class WebSocketClientStateContext : StateContext<WebSocketStateBase, WebSocketState>
    {
        internal WebSocketClientStateContext(ILogger logger, WebSocketDisconnectedState? initialState = default) : base(initialState ?? WebSocketDisconnectedState.Initial, logger)
        {
        }
    }
}
