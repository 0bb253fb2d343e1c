/*
 * Reconnecting state, either manual or automatic as copied from its context, that shares one
 * cancellation source across a run of retries. The first state in a run creates and owns the
 * source; each retry passes it on unowned, so disposing an earlier state leaves it alive. Leaving
 * for any non-reconnecting state cancels and disposes it, as does the context's Disposing event.
 * In automatic mode the retry timer is armed on arrival and disposed with the state.
 */
using System.Diagnostics.CodeAnalysis;

using CommunityToolkit.Diagnostics;

namespace CyroRex.WebSockets;

internal sealed class WebSocketReconnectingState : WebSocketStateBase
{
	private readonly bool _manual;
	private bool _disposed = false;

	public WebSocketReconnectingState(WebSocketReconnectingStateContext context)
		: this(context, new CancellationTokenSource(), true)
	{
	}

	private WebSocketReconnectingState(WebSocketReconnectingStateContext context, CancellationTokenSource abortTokenSource, bool ownsAbortTokenSource)
		: base(WebSocketState.Reconnecting)
	{
		Guard.IsNotNull(context);
		Guard.IsNotNull(abortTokenSource);

		_manual = context.IsManual;

		RetryTimer = context.RetryTimer;
		RetryDelay = context.RetryDelay;
		RetryReason = context.RetryContext?.RetryReason;
		RetryAttempt = context.RetryContext?.RetryAttempt;
		RetryPolicy = context.RetryContext?.RetryPolicy;

		AbortTokenSource = abortTokenSource;
		OwnsAbortTokenSource = ownsAbortTokenSource;
		// The token is read once here; since the source is shared, it stays the same for every
		// state in a retry run.
		AbortToken = AbortTokenSource.Token;
	}

	[MemberNotNullWhen(false, nameof(RetryReason), nameof(RetryTimer), nameof(RetryDelay), nameof(RetryAttempt), nameof(RetryPolicy))]
	public bool IsManual
	{
		[MemberNotNullWhen(false, nameof(RetryReason), nameof(RetryTimer), nameof(RetryDelay), nameof(RetryAttempt), nameof(RetryPolicy))]
		get => _manual;
	}

	[MemberNotNullWhen(true, nameof(RetryReason), nameof(RetryTimer), nameof(RetryDelay), nameof(RetryAttempt), nameof(RetryPolicy))]
	public bool IsAuto
	{
		[MemberNotNullWhen(true, nameof(RetryReason), nameof(RetryTimer), nameof(RetryDelay), nameof(RetryAttempt), nameof(RetryPolicy))]
		get => !IsManual;
	}

	public RetryReason? RetryReason { get; }

	public Timer? RetryTimer { get; }

	public TimeSpan? RetryDelay { get; }

	public int? RetryAttempt { get; }

	public IRetryPolicy? RetryPolicy { get; }

	public CancellationToken AbortToken { get; }

	private CancellationTokenSource AbortTokenSource { get; }
	private bool OwnsAbortTokenSource { get; set; }

	/// <summary>
	/// Moves the Disposing subscription from the old context to the new one, so only the current
	/// context can dispose the cancellation source through this state.
	/// </summary>
	public override void SetContext(IStateContext<WebSocketState> context)
	{
		if (Context is not null)
		{
			Context.Disposing -= OnContextDisposing;
		}

		base.SetContext(context);
		context.Disposing += OnContextDisposing;
	}

	protected override bool TryToReconnectingState(WebSocketReconnectingStateContext context, [NotNullWhen(true)] out WebSocketReconnectingState? state)
	{
		Guard.IsNotNull(context);

		// A retry must count up by one: from attempt 2 the next context must carry attempt 3, or
		// InvalidOperationException is thrown. The check is skipped when either side has no retry
		// data, as in manual mode.
		if (context.RetryContext is not null && RetryAttempt.HasValue && context.RetryContext?.RetryAttempt != RetryAttempt + 1)
		{
			throw new InvalidOperationException("Invalid retry sequence.");
		}

		// reconnection is being retried, ownership of abort token source is transferred to the new state
		OwnsAbortTokenSource = false;

		state = new WebSocketReconnectingState(context, AbortTokenSource, false);
		return true;
	}

	protected override bool TryToConnectedState(WebSocketTransportContext transportContext, [NotNullWhen(true)] out WebSocketConnectedState? state)
	{
		state = new WebSocketConnectedState(transportContext);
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

	/// <summary>
	/// Cancels the shared source, which reaches AbortToken in every state of the same retry run.
	/// </summary>
	public void Abort()
	{
		AbortTokenSource.Cancel();
	}

	public override void OnTransitioned(State<WebSocketState> from)
	{
		if (IsAuto)
		{
			// One-shot: the timer fires once after RetryDelay with no repeat; IsAuto guarantees
			// the timer and delay are set.
			RetryTimer.Change(RetryDelay.Value, Timeout.InfiniteTimeSpan);
		}
	}

	public override void OnTransitioning(State<WebSocketState> to)
	{
		if (to is not WebSocketReconnectingState)
		{
			// Runs whether or not this state owns the source; an ObjectDisposedException from a
			// source already disposed elsewhere is swallowed.
			try
			{
				AbortTokenSource.Cancel();
				AbortTokenSource.Dispose();
			}
			catch (ObjectDisposedException)
			{
			}
		}
	}

	private void OnContextDisposing(object? sender, EventArgs e)
	{
		AbortTokenSource.Dispose();
	}

	protected override void Dispose(bool disposing)
	{
		if (!_disposed)
		{
			if (disposing)
			{
				if (Context is not null)
				{
					Context.Disposing -= OnContextDisposing;
				}

				if (OwnsAbortTokenSource)
				{
					AbortTokenSource.Dispose();
				}

				RetryTimer?.Dispose();
			}

			_disposed = true;
		}

		base.Dispose(disposing);
	}
}
