/*
 * Describes a disposable handle for awaiting a WebSocket message, exposing its outcome (received,
 * canceled or failed) as flags, values and events.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

namespace CyroRex.WebSockets;

public interface IWebSocketMessageAwaiter : IDisposable
{
	int? Priority { get; }

	bool IsExclusive { get; }

	/// <summary>
	/// When true, the compiler treats Message as non-null; the next two flags do the same for the
	/// cancellation token and the exception.
	/// </summary>
	[MemberNotNullWhen(returnValue: true, nameof(Message))]
	bool IsReceived { get; }

	[MemberNotNullWhen(returnValue: true, nameof(CancellationToken))]
	bool IsCanceled { get; }

	[MemberNotNullWhen(returnValue: true, nameof(Exception))]
	bool IsFailed { get; }

	bool IsCompleted { get; }

	WebSocketMessage? Message { get; }

	CancellationToken? CancellationToken { get; }

	Exception? Exception { get; }

	event EventHandler<WebSocketMessage>? Received;

	event EventHandler<CancellationToken>? Canceled;

	event EventHandler<Exception>? Failed;

	event EventHandler? Completed;
}
