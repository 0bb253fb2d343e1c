/*
 * Pairs a queued message with the completion source of its send; callers observe the send through
 * AsTask, and cancelling or disposing marks that task canceled unless it has already completed.
 */
using System.Threading.Tasks;

namespace CyroRex.WebSockets
{
    internal sealed class WebSocketMessageEnqueueRequest : IWebSocketMessageEnqueueRequest
    {
        private bool _disposed;

        internal WebSocketMessageEnqueueRequest(WebSocketMessage message, TaskCompletionSource taskCompletionSource)
        {
            Message = message;
            Completion = taskCompletionSource;
        }

        public WebSocketMessage Message { get; }

        internal TaskCompletionSource Completion { get; }

        public bool IsCanceled => Completion.Task.IsCanceled;

        /// <summary>
        /// TrySetCanceled returns false if the task already finished.
        /// </summary>
        public bool TryCancel() => Completion.TrySetCanceled();

        public Task AsTask() => Completion.Task;

        public void Dispose()
        {
            if (_disposed) return;
            _ = TryCancel();
            _disposed = true;
        }
    }
}
