/*
 * Transition data for the reconnecting state, built only through Manual or Auto. The private
 * constructor enforces that a manual context has no timer, delay or retry context and an automatic
 * one has all three, which is what the nullability attributes on IsManual and IsAuto rely on.
 */
using System.Diagnostics.CodeAnalysis;

using CommunityToolkit.Diagnostics;

namespace CyroRex.WebSockets;

internal sealed class WebSocketReconnectingStateContext
{
	private readonly bool _manual;

	private WebSocketReconnectingStateContext(bool manual, Timer? retryTimer, TimeSpan? retryDelay, RetryContext? retryContext)
	{
		// Manual passes all nulls and Auto asks for non-null arguments, so both factories pass
		// these checks unless a null is forced into Auto.
		if (manual)
		{
			Guard.IsNull(retryTimer);
			Guard.IsNull(retryDelay);
			Guard.IsNull(retryContext);
		}
		else
		{
			Guard.IsNotNull(retryTimer);
			Guard.IsNotNull(retryDelay);
			Guard.IsNotNull(retryContext);
		}

		_manual = manual;
		RetryTimer = retryTimer;
		RetryDelay = retryDelay;
		RetryContext = retryContext;
	}

	[MemberNotNullWhen(false, nameof(RetryTimer), nameof(RetryDelay), nameof(RetryContext))]
	public bool IsManual
	{
		[MemberNotNullWhen(false, nameof(RetryTimer), nameof(RetryDelay), nameof(RetryContext))]
		get => _manual;
	}

	[MemberNotNullWhen(true, nameof(RetryTimer), nameof(RetryDelay), nameof(RetryContext))]
	public bool IsAuto
	{
		[MemberNotNullWhen(true, nameof(RetryTimer), nameof(RetryDelay), nameof(RetryContext))]
		get => !IsManual;
	}

	public Timer? RetryTimer { get; }

	public TimeSpan? RetryDelay { get; }

	public RetryContext? RetryContext { get; }

	public static WebSocketReconnectingStateContext Manual()
	{
		return new WebSocketReconnectingStateContext(true, default, default, default);
	}

	public static WebSocketReconnectingStateContext Auto(Timer timer, TimeSpan retryDelay, RetryContext retryContext)
	{
		return new WebSocketReconnectingStateContext(false, timer, retryDelay, retryContext);
	}
}
