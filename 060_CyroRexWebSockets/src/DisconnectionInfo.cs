using System.Net.WebSockets;

namespace CyroRex.WebSockets;

/// <summary>
/// Contains information about the disconnection.
/// </summary>
public sealed class DisconnectionInfo
{
    /// <summary>
    /// The constructor is internal, so outside the assembly instances come only from the factory
    /// methods below.
    /// </summary>
    internal DisconnectionInfo(DisconnectionType type, WebSocketCloseStatus? closeStatus, string? closeStatusDescription, Exception? exception)
    {
        Type = type;
        CloseStatus = closeStatus;
        CloseStatusDescription = closeStatusDescription;
        Exception = exception;
    }

    /// <summary>
    /// Origin of the disconnection.
    /// </summary>
    public DisconnectionType Type { get; }

    /// <summary>
    /// Gets the close status that was initially received via the WebSocket.
    /// </summary>
    public WebSocketCloseStatus? CloseStatus { get; }

    /// <summary>
    /// Gets the close status description that was initially received via the WebSocket.
    /// </summary>
    public string? CloseStatusDescription { get; }

    /// <summary>
    /// Reference to the underlying exception, if any.
    /// </summary>
    public Exception? Exception { get; }

    internal static DisconnectionInfo From(WebSocketCloseRequest closeRequest)
    {
        // Copies the disconnection type, close status, description and error of the close request
        // without changing them.
        return new DisconnectionInfo(closeRequest.DisconnectionType, closeRequest.CloseStatus, closeRequest.StatusDescription, closeRequest.Error);
    }
    internal static DisconnectionInfo ByUser(WebSocketCloseStatus? closeStatus = default, string? closeStatusDescription = default)
    {
        // A disconnection by the user never carries an exception.
        return new DisconnectionInfo(DisconnectionType.ByUser, closeStatus, closeStatusDescription, null);
    }
    internal static DisconnectionInfo ByError(Exception error)
    {
        // An error disconnection leaves the close status and description null; only the exception
        // is set.
        return new DisconnectionInfo(DisconnectionType.Error, default, default, error);
    }

    public override string ToString() => $"[{nameof(DisconnectionInfo)}]: {nameof(Type)} = {Type}, {nameof(CloseStatus)} = {CloseStatus}, {nameof(CloseStatusDescription)} = {CloseStatusDescription}, {nameof(Exception)} = {Exception}";
}
