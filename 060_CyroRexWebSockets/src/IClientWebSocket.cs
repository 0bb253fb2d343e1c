using System;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.WebSockets
{
    /// <summary>
    /// Abstract client WebSocket.
    /// </summary>
    internal interface IClientWebSocket : IDisposable
    {
        /// <summary>
        /// Gets the <see cref="WebSocketState"/>.
        /// </summary>
        System.Net.WebSockets.WebSocketState State { get; }

        /// <summary>
        /// Gets the <see cref="WebSocketCloseStatus"/>.
        /// </summary>
        WebSocketCloseStatus? CloseStatus { get; }

        /// <summary>
        /// Gets the <see cref="WebSocketCloseStatus"/> description.
        /// </summary>
        string? CloseStatusDescription { get; }

        /// <summary>
        /// Connects to a server using the specified URI as an asynchronous operation.
        /// </summary>
        /// <param name="uri">The URI of the server to connect to.</param>
        /// <param name="cancellationToken">The token to observe for cancellation requests.</param>
        /// <returns>The operation.</returns>
        Task ConnectAsync(Uri uri, CancellationToken cancellationToken = default);

        /// <summary>
        /// Sends data over the WebSocket connection as an asynchronous operation.
        /// </summary>
        /// <param name="messageData">The buffer containing the message to be sent.</param>
        /// <param name="messageType">
        /// Specifies whether the buffer is text or binary.
        /// </param>
        /// <param name="messageFlags">Indicates whether or not the buffer represents the end of a complete logical message.</param>
        /// <param name="cancellationToken">The token to observe for cancellation requests.</param>
        ValueTask SendAsync(ArraySegment<byte> messageData, WebSocketMessageType messageType, WebSocketMessageFlags messageFlags, CancellationToken cancellationToken = default);

        /// <summary>
        /// Receives data on the WebSocket connection asynchronously.
        /// </summary>
        /// <param name="buffer">The buffer to receive the response.</param>
        /// <param name="cancellationToken">The token to observe for cancellation requests.</param>
        Task<WebSocketReceiveResult> ReceiveAsync(ArraySegment<byte> buffer, CancellationToken cancellationToken = default);

        /// <summary>
        /// Starts a close handshake on the WebSocket. Close messages are sent out to the server.
        /// </summary>
        /// <param name="closeStatus">WebSocket close status.</param>
        /// <param name="statusDescription">WebSocket close description.</param>
        /// <param name="cancellationToken">The token to observe for cancellation requests.</param>
        Task CloseOutputAsync(WebSocketCloseStatus closeStatus, string statusDescription, CancellationToken cancellationToken = default);

        /// <summary>
        /// Requests websocket close from the server as an asynchronous operation.
        /// </summary>
        /// <param name="closeStatus">WebSocket close status.</param>
        /// <param name="statusDescription">WebSocket close description.</param>
        /// <param name="cancellationToken">The token to observe for cancellation requests.</param>
        Task CloseAsync(WebSocketCloseStatus closeStatus, string statusDescription, CancellationToken cancellationToken = default);
    }
}
