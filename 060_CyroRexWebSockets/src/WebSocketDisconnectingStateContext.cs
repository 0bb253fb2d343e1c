/*
 * Immutable bundle of close details (transport, disconnection type, close status, description,
 * error) that the disconnecting state reads in its constructor; From builds one from a close
 * request plus the current transport.
 */
using System.Net.WebSockets;

namespace CyroRex.WebSockets;

internal sealed class WebSocketDisconnectingStateContext
{
	/// <summary>
	/// Description and error default to null, so a caller can pass only the transport, type and
	/// status.
	/// </summary>
	public WebSocketDisconnectingStateContext(WebSocketTransportContext? receive, DisconnectionType disconnectionType, WebSocketCloseStatus? status, string? statusDescription = default, Exception? error = default)
	{
		// The disconnecting state copies everything, the transport included.
		Receive = receive;

		DisconnectionType = disconnectionType;
		Status = status;
		StatusDescription = statusDescription;
		Error = error;
	}

	public WebSocketTransportContext? Receive { get; }

	public DisconnectionType DisconnectionType { get; }

	public WebSocketCloseStatus? Status { get; }

	public string? StatusDescription { get; }

	public Exception? Error { get; }

	/// <summary>
	/// Field-for-field mapping; the transport may be null while the request supplies the rest.
	/// </summary>
	public static WebSocketDisconnectingStateContext From(WebSocketTransportContext? transportContext, WebSocketCloseRequest closeRequest)
	{
		return new WebSocketDisconnectingStateContext(transportContext,
                                                      closeRequest.DisconnectionType,
                                                      closeRequest.CloseStatus,
                                                      closeRequest.StatusDescription,
                                                      closeRequest.Error);
	}
}
