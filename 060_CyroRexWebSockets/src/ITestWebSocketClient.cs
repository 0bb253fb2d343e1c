/*
 * Extends the public client contract with an internal RaiseReceived member that takes a message.
 */
namespace CyroRex.WebSockets
{
    internal interface ITestWebSocketClient : IWebSocketClient
    {
        internal void RaiseReceived(WebSocketMessage message);
    }
}
