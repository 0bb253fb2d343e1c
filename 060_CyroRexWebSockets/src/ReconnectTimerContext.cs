/*
 * Pairs a TaskCompletionSource with a cancellation token and copies the outcome of a task started
 * with that token onto the source.
 */
using Microsoft.Extensions.Logging;

namespace CyroRex.WebSockets;

internal sealed class ReconnectTimerContext
{
    public ReconnectTimerContext(TaskCompletionSource taskCompletionSource, CancellationToken cancellationToken)
    {
        TaskCompletionSource = taskCompletionSource;
        CancellationToken = cancellationToken;
    }

    public TaskCompletionSource TaskCompletionSource { get; }

    public CancellationToken CancellationToken { get; }

    internal void CompleteWith(Func<CancellationToken, Task> taskFactory)
    {
        var task = taskFactory(CancellationToken);
        // Each continuation is filtered to one outcome, so exactly one of the three runs. The
        // TrySet calls return false instead of throwing if the source is already complete. Passing
        // CancellationToken.None lets them run even after the token is cancelled.
        _ = task.ContinueWith(_ => TaskCompletionSource.TrySetResult(), CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
        _ = task.ContinueWith(_ => TaskCompletionSource.TrySetCanceled(CancellationToken.IsCancellationRequested ? CancellationToken : CancellationToken.None), CancellationToken.None, TaskContinuationOptions.OnlyOnCanceled, TaskScheduler.Default);
        _ = task.ContinueWith(task => TaskCompletionSource.TrySetException(task.Exception!), CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.Default);
    }
}
