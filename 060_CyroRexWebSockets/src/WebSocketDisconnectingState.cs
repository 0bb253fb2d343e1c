/*
 * Disconnecting state that takes the close details from its context (transport, disconnection
 * type, close status, description, error) and only allows a move to Disconnected.
 */
using System.Diagnostics.CodeAnalysis;
using System.Net.WebSockets;

namespace CyroRex.WebSockets;

internal sealed class WebSocketDisconnectingState : WebSocketStateBase
{
	private bool _disposed = false;

	public WebSocketDisconnectingState(WebSocketDisconnectingStateContext context)
		: base(WebSocketState.Disconnecting)
	{
		// The context is read without a null check, so a null context fails here with
		// NullReferenceException.
		Receive = context.Receive;
		DisconnectionType = context.DisconnectionType;
		Status = context.Status;
		StatusDescription = context.StatusDescription;
		Error = context.Error;
	}

	/// <summary>
	/// The transport being closed, taken from the context; null when the close happens before a
	/// connection exists.
	/// </summary>
	public override WebSocketTransportContext? Receive { get; protected init; }

	public DisconnectionType DisconnectionType { get; }

	public WebSocketCloseStatus? Status { get; }

	public string? StatusDescription { get; }

	public Exception? Error { get; }

	/// <summary>
	/// True only for the ByUser disconnection type; every other type gives false.
	/// </summary>
	public bool ByUser => DisconnectionType == DisconnectionType.ByUser;

	protected override bool TryToDisconnectedState(DisconnectionInfo disconnectionInfo, [NotNullWhen(true)] out WebSocketDisconnectedState? state)
	{
		state = new WebSocketDisconnectedState(disconnectionInfo);
		return true;
	}

	/// <summary>
	/// Repeat calls after a disposing call return at once; the base class also keeps its own
	/// disposed flag.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (_disposed)
		{
			return;
		}

		if (disposing)
		{
			_disposed = true;
		}

		base.Dispose(disposing);
	}
}
