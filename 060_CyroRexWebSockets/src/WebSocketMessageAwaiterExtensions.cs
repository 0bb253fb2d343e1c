namespace CyroRex.WebSockets;

/// <summary>
/// Extension methods for the <see cref="IWebSocketMessageAwaiter" />.
/// </summary>
public static class WebSocketMessageAwaiterExtensions
{
    /// <summary>
    /// Asynchronously waits to receive the result of the Web-Socket request by converting the
    /// <see cref="IWebSocketMessageAwaiter" /> instance into a <see cref="Task{TResult}" />.
    /// </summary>
    /// <param name="self"> Web-socket message awaiter. </param>
    /// <param name="cancellationToken"> A <see cref="CancellationToken" /> to observe while waiting for the task to complete. </param>
    /// <returns> A <see cref="Task{TResult}" /> that represents the asynchronous wait operation. </returns>
    public static Task<WebSocketMessage> AsTask(this IWebSocketMessageAwaiter self, CancellationToken cancellationToken = default)
    {
        // RunContinuationsAsynchronously keeps code awaiting the returned task from running inline
        // inside the awaiter's event or the cancellation callback.
        TaskCompletionSource<WebSocketMessage> tcs = new(TaskCreationOptions.RunContinuationsAsynchronously);

        // Canceling this token ends only the returned task as canceled. The awaiter itself is left
        // pending.
        CancellationTokenRegistration registration = cancellationToken.Register(() => tcs.TrySetCanceled(cancellationToken));
        void OnReceived(object? o, WebSocketMessage message)
        {
            SetResult();
            DisposeHandlers();
        }
        void OnCanceled(object? o, CancellationToken token)
        {
            SetResult();
            DisposeHandlers();
        }
        void OnFailed(object? o, Exception exception)
        {
            SetResult();
            DisposeHandlers();
        }
        void DisposeHandlers()
        {
            registration.Dispose();
            self.Received -= OnReceived;
            self.Canceled -= OnCanceled;
            self.Failed -= OnFailed;
        }
        // Returns false while the awaiter has not yet been received, canceled or failed.
        bool SetResult()
        {
            if (self.IsReceived)
            {
                tcs.TrySetResult(self.Message);
            }
            else if (self.IsCanceled)
            {
                // The awaiter's token is nullable; when it is null, the task is canceled with
                // CancellationToken.None.
                tcs.TrySetCanceled(self.CancellationToken ?? CancellationToken.None);
            }
            else if (self.IsFailed)
            {
                tcs.TrySetException(self.Exception);
            }
            else
            {
                return false;
            }
            return true;
        }
        // Subscribing before the first state check means a result that arrives between the two is
        // still observed. If the awaiter had already finished, the handlers are removed right
        // away.
        self.Received += OnReceived;
        self.Canceled += OnCanceled;
        self.Failed += OnFailed;
        if (SetResult())
        {
            DisposeHandlers();
            return tcs.Task;
        }

        return tcs.Task;
    }
}
