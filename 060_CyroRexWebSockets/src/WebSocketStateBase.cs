/*
 * Shared transition logic for the WebSocket states. Each public TryTo method asks a protected hook
 * whether the move is allowed and, if the hook builds a new state, hands that state to the context
 * through TransitionTo. Every hook refuses by default, so a subclass allows a move only by
 * overriding its hook. The To methods wrap the TryTo ones and throw InvalidOperationException when
 * the hook refuses.
 */
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.WebSockets;

internal abstract class WebSocketStateBase : State<WebSocketState>
{
	protected WebSocketStateBase(WebSocketState value)
		: base(value)
	{
	}

	/// <summary>
	/// Null here; only states that hold a transport override it.
	/// </summary>
	public virtual WebSocketTransportContext? Receive { get; protected init; }

	public bool TryToDisconnected(DisconnectionInfo disconnectionInfo)
	{
		return TryToDisconnected(disconnectionInfo, out _);
	}

	/// <summary>
	/// Returns false with state null when the hook refuses; the current state is left unchanged and
	/// no context call is made.
	/// </summary>
	public bool TryToDisconnected(DisconnectionInfo disconnectionInfo, [NotNullWhen(true)] out WebSocketDisconnectedState? state)
	{
		if (!TryToDisconnectedState(disconnectionInfo, out state))
		{
			return false;
		}

		TransitionTo(state);

		return true;
	}

	public bool TryToConnected(WebSocketTransportContext transportContext)
	{
		return TryToConnected(transportContext, out _);
	}

	/// <summary>
	/// Same flow as the Disconnected pair above, with the transport passed straight to the hook.
	/// </summary>
	public bool TryToConnected(WebSocketTransportContext transportContext, [NotNullWhen(true)] out WebSocketConnectedState? state)
	{
		if (TryToConnectedState(transportContext, out state))
		{
			TransitionTo(state);
			return true;
		}

		return false;
	}

	public bool TryToConnecting([NotNullWhen(true)] out WebSocketConnectingState? state)
	{
		if (TryToConnectingState(out state))
		{
			TransitionTo(state);
			return true;
		}

		return false;
	}

	public bool TryToReconnecting(WebSocketReconnectingStateContext context, [NotNullWhen(true)] out WebSocketReconnectingState? state)
	{
		if (TryToReconnectingState(context, out state))
		{
			TransitionTo(state);
			return true;
		}

		return false;
	}

	public bool TryToDisconnecting(WebSocketDisconnectingStateContext context, [NotNullWhen(true)] out WebSocketDisconnectingState? state)
	{
		if (TryToDisconnectingState(context, out state))
		{
			TransitionTo(state);
			return true;
		}

		return false;
	}

	/// <summary>
	/// For example, WebSocketDisconnectedState.Initial.ToDisconnected(info) fails because a
	/// disconnected state only overrides the Connecting hook, so ToTransitionNotAllowed throws with
	/// Disconnected as both the old and the new state.
	/// </summary>
	public WebSocketDisconnectedState ToDisconnected(DisconnectionInfo disconnectionInfo)
	{
		if (TryToDisconnected(disconnectionInfo, out var state))
		{
			return state;
		}

		throw ToTransitionNotAllowed(WebSocketState.Disconnected);
	}

	public WebSocketConnectedState ToConnected(WebSocketTransportContext transportContext)
	{
		if (TryToConnected(transportContext, out var state))
		{
			return state;
		}

		throw ToTransitionNotAllowed(WebSocketState.Connected);
	}

	public WebSocketConnectingState ToConnecting()
	{
		if (TryToConnecting(out var state))
		{
			return state;
		}

		throw ToTransitionNotAllowed(WebSocketState.Connecting);
	}

	public WebSocketReconnectingState ToReconnecting(WebSocketReconnectingStateContext context)
	{
		if (TryToReconnecting(context, out var state))
		{
			return state;
		}

		throw ToTransitionNotAllowed(WebSocketState.Reconnecting);
	}

	public WebSocketDisconnectingState ToDisconnecting(WebSocketDisconnectingStateContext context)
	{
		if (TryToDisconnecting(context, out var state))
		{
			return state;
		}

		throw ToTransitionNotAllowed(WebSocketState.Disconnecting);
	}

	/// <summary>
	/// Default refusal used by every hook below: state is null and false is returned, which the
	/// TryTo callers turn into a no-op and the To callers into an exception.
	/// </summary>
	protected virtual bool TryToDisconnectedState(DisconnectionInfo disconnectionInfo, [NotNullWhen(true)] out WebSocketDisconnectedState? state)
	{
		state = default;
		return false;
	}

	protected virtual bool TryToConnectedState(WebSocketTransportContext transportContext, [NotNullWhen(true)] out WebSocketConnectedState? state)
	{
		state = default;
		return false;
	}

	protected virtual bool TryToConnectingState([NotNullWhen(true)] out WebSocketConnectingState? state)
	{
		state = default;
		return false;
	}

	protected virtual bool TryToReconnectingState(WebSocketReconnectingStateContext context, [NotNullWhen(true)] out WebSocketReconnectingState? state)
	{
		state = default;
		return false;
	}

	protected virtual bool TryToDisconnectingState(WebSocketDisconnectingStateContext context, [NotNullWhen(true)] out WebSocketDisconnectingState? state)
	{
		state = default;
		return false;
	}

	/// <summary>
	/// Shows the state value rather than the class name.
	/// </summary>
	public override string ToString()
	{
		return Value.ToString();
	}
}
