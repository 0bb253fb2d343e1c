namespace CyroRex.WebSockets
{
    /// <summary>
    /// WebSocket client disconnection types.
    /// </summary>
    public enum DisconnectionType
    {
        /// <summary>
        /// The disconnection occurred due to an exception.
        /// </summary>
        Error,

        /// <summary>
        /// The disconnection was initiated by a user requesting it through
        /// <see cref="IWebSocketClient.CloseAsync"/> method.
        /// </summary>
        ByUser,

        /// <summary>
        /// Received a the connection close request from the WebSocket server.
        /// </summary>
        ByServer
    }
}
