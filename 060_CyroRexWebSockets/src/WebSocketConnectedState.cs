/*
 * Connected state that holds the live transport in Receive and allows a move to Reconnecting,
 * Disconnecting or Disconnected, each by building a fresh state; moves to Connecting and Connected
 * are refused by the base defaults.
 */
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.WebSockets;

internal sealed class WebSocketConnectedState : WebSocketStateBase
{
	public WebSocketConnectedState(WebSocketTransportContext transportContext)
		: base(WebSocketState.Connected)
	{
		// A null transport is rejected here, so a connected state always exposes a non-null
		// Receive.
		Receive = transportContext ?? throw new ArgumentNullException(nameof(transportContext));
	}

	public override WebSocketTransportContext Receive { get; protected init; }

	protected override bool TryToReconnectingState(WebSocketReconnectingStateContext context, [NotNullWhen(true)] out WebSocketReconnectingState? state)
	{
		state = new WebSocketReconnectingState(context);
		return true;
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
}
