/*
 * Adapts a ClientWebSocket to the IClientWebSocket interface by forwarding each property and
 * operation straight to the wrapped socket, so callers can work against the interface rather than
 * the concrete class.
 */
using System.Net.WebSockets;

namespace CyroRex.WebSockets;

internal sealed class ClientWebSocketWrapper : IClientWebSocket
{
    private readonly ClientWebSocket _socket;

    public ClientWebSocketWrapper(ClientWebSocket socket)
    {
        // A null socket is rejected here, so none of the forwarded members can fail later on a
        // missing instance.
        _socket = socket ?? throw new ArgumentNullException(nameof(socket));
    }
    public System.Net.WebSockets.WebSocketState State => _socket.State;
    public WebSocketCloseStatus? CloseStatus => _socket.CloseStatus;
    public string? CloseStatusDescription => _socket.CloseStatusDescription;
    public Task ConnectAsync(Uri uri, CancellationToken cancellationToken = default)
    {
        return _socket.ConnectAsync(uri, cancellationToken);
    }
    /// <summary>
    /// Unlike the other operations, sending returns a ValueTask and takes message flags, matching
    /// the ClientWebSocket overload it calls.
    /// </summary>
    public ValueTask SendAsync(ArraySegment<byte> messageData, WebSocketMessageType messageType, WebSocketMessageFlags messageFlags, CancellationToken cancellationToken = default)
    {
        return _socket.SendAsync(messageData, messageType, messageFlags, cancellationToken);
    }
    public Task<WebSocketReceiveResult> ReceiveAsync(ArraySegment<byte> buffer, CancellationToken cancellationToken = default)
    {
        return _socket.ReceiveAsync(buffer, cancellationToken);
    }
    public Task CloseAsync(WebSocketCloseStatus closeStatus, string? statusDescription, CancellationToken cancellationToken = default)
    {
        return _socket.CloseAsync(closeStatus, statusDescription, cancellationToken);
    }
    public Task CloseOutputAsync(WebSocketCloseStatus closeStatus, string? statusDescription, CancellationToken cancellationToken = default)
    {
        return _socket.CloseOutputAsync(closeStatus, statusDescription, cancellationToken);
    }
    /// <summary>
    /// Disposing the wrapper also disposes the wrapped socket, so that socket must not be used
    /// elsewhere afterwards.
    /// </summary>
    public void Dispose()
    {
        _socket.Dispose();
    }
}
