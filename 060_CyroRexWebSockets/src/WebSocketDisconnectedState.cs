/*
 * Disconnected state that records why the connection ended and only allows a move to Connecting.
 */
using System.Diagnostics.CodeAnalysis;

using CommunityToolkit.Diagnostics;

namespace CyroRex.WebSockets;

internal sealed class WebSocketDisconnectedState : WebSocketStateBase
{
	/// <summary>
	/// Shared starting state; it is the only instance whose DisconnectionInfo is null, since the
	/// public constructor guards against null.
	/// </summary>
	public static readonly WebSocketDisconnectedState Initial = new();

	public WebSocketDisconnectedState(DisconnectionInfo disconnectionInfo)
		: base(WebSocketState.Disconnected)
	{
		Guard.IsNotNull(disconnectionInfo);

		DisconnectionInfo = disconnectionInfo;
	}

	private WebSocketDisconnectedState() : base(WebSocketState.Disconnected)
	{
		DisconnectionInfo = default;
	}

	public DisconnectionInfo? DisconnectionInfo { get; }

	protected override bool TryToConnectingState([NotNullWhen(true)] out WebSocketConnectingState? state)
	{
		state = new WebSocketConnectingState();
		return true;
	}
}
