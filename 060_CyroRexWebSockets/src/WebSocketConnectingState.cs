/*
 * Connecting state with no data of its own; it permits every move except to Connecting, and each
 * override just builds the target state from its argument.
 */
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.WebSockets;

internal sealed class WebSocketConnectingState : WebSocketStateBase
{
	public WebSocketConnectingState()
		: base(WebSocketState.Connecting)
	{
	}

	protected override bool TryToDisconnectingState(WebSocketDisconnectingStateContext context, [NotNullWhen(true)] out WebSocketDisconnectingState? state)
	{
		state = new WebSocketDisconnectingState(context);
		return true;
	}

	protected override bool TryToDisconnectedState(DisconnectionInfo disconnectionInfo, [NotNullWhen(true)] out WebSocketDisconnectedState? state)
	{
		state = new WebSocketDisconnectedState(disconnectionInfo);
		return true;
	}

	protected override bool TryToReconnectingState(WebSocketReconnectingStateContext context, [NotNullWhen(true)] out WebSocketReconnectingState? state)
	{
		state = new WebSocketReconnectingState(context);
		return true;
	}

	/// <summary>
	/// Reaching Connected hands the transport to the new state, whose constructor rejects null, so
	/// a missing transport fails at this point.
	/// </summary>
	protected override bool TryToConnectedState(WebSocketTransportContext transportContext, [NotNullWhen(true)] out WebSocketConnectedState? state)
	{
		state = new WebSocketConnectedState(transportContext);
		return true;
	}
}
