using System.Diagnostics;

namespace CyroRex.WebSockets
{
    /// <summary>
    /// WebSocket client state change.
    /// </summary>
    [DebuggerDisplay("{OldState} -> {NewState}")]
    public sealed class WebSocketStateChange
    {
        /// <summary>
        /// Created only inside this library. Each instance describes one transition of the client
        /// state.
        /// </summary>
        internal WebSocketStateChange(WebSocketState oldState, WebSocketState newState)
        {
            OldState = oldState;
            NewState = newState;
        }

        /// <summary>
        /// Gets the new <see cref="WebSocketState"/>.
        /// </summary>
        public WebSocketState NewState { get; }

        /// <summary>
        /// Gets the old <see cref="WebSocketState"/>.
        /// </summary>
        public WebSocketState OldState { get; }

        public override string ToString()
        {
            // Writes both states in a form suitable for logs.
            return $"[{nameof(WebSocketStateChange)}]: {nameof(OldState)} = {OldState}, {nameof(NewState)} = {NewState}";
        }
    }
}
