/*
 * Handle for an enqueued message that can be canceled with TryCancel or awaited through AsTask.
 */
using System;
using System.Threading.Tasks;

namespace CyroRex.WebSockets;

public interface IWebSocketMessageEnqueueRequest : IDisposable
{
	WebSocketMessage Message { get; }

	bool TryCancel();

	Task AsTask();
}
