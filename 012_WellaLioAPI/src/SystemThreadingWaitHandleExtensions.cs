using System.ComponentModel;

namespace WellaLio.API;

/// <summary>
/// This class provides extension methods to make waiting, with cancelation, easier.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
public static class SystemThreadingWaitHandleExtensions
{
    /// <summary>
    /// Wait for this <see cref="T:System.Threading.WaitHandle" /> to become set, but cancel if <paramref name="cancellationToken" /> is canceled.
    /// </summary>
    /// <param name="self">The handle to wait on.</param>
    /// <param name="cancellationToken">The <see cref="T:System.Threading.CancellationToken" /> that cancels the wait.</param>
    /// <returns><c>true</c>: handle was set <br />  <c>false</c>: timeout</returns>
    /// <exception cref="T:System.OperationCanceledException">
    /// <paramref name="cancellationToken" /> was set.
    /// </exception>
    public static bool WaitOne(this WaitHandle self, CancellationToken cancellationToken = default(CancellationToken))
        => self.WaitOne(Timeout.InfiniteTimeSpan, cancellationToken);

    /// <summary>
    /// A cancelled token throws before waiting, even when the handle is already set.
    /// </summary>
    public static bool WaitOne(this WaitHandle handle, TimeSpan timeout, CancellationToken cancellationToken = default)
    {
        cancellationToken.ThrowIfCancellationRequested();

        // A zero timeout polls the handle once without waiting.
        if (timeout == TimeSpan.Zero)
            return handle.WaitOne(0);

        int index = WaitHandle.WaitAny(new[]
        {
            handle,
            cancellationToken.WaitHandle
        }, timeout);

        if (index == WaitHandle.WaitTimeout)
            return false;

        // If cancellation and the handle race, cancellation wins: the token is checked after any
        // wake-up, so a set handle can still throw.
        if (cancellationToken.IsCancellationRequested)
            throw new OperationCanceledException(cancellationToken);

        return true;
    }

    /// <summary>
    /// Wait for this <see cref="T:System.Threading.WaitHandle" /> to become set, but cancel if <paramref name="cancellationToken" /> is canceled.
    /// </summary>
    /// <param name="handle">The handle to wait on.</param>
    /// <param name="cancellationToken">The <see cref="T:System.Threading.CancellationToken" /> that cancels the wait.</param>
    /// <returns><c>true</c>: handle was set <br />  <c>false</c>: timeout</returns>
    /// <exception cref="T:System.Threading.Tasks.TaskCanceledException">
    /// <paramref name="cancellationToken" /> was set.
    /// </exception>
    public static Task<bool> WaitOneAsync(this WaitHandle handle, CancellationToken cancellationToken = default(CancellationToken))
        => handle.WaitOneAsync(Timeout.Infinite, cancellationToken);

    public static Task<bool> WaitOneAsync(this WaitHandle handle, int millisecondsTimeout, CancellationToken cancellationToken = default)
        => handle.WaitOneAsync(TimeSpan.FromMilliseconds(millisecondsTimeout), cancellationToken);

    /// <summary>
    /// Waits on a thread-pool registration instead of blocking a thread; the task completes with
    /// true when set, false on timeout, or cancelled by the token.
    /// </summary>
    public static async Task<bool> WaitOneAsync(this WaitHandle handle, TimeSpan timeout, CancellationToken cancellationToken = default)
    {
        // Cancellation already requested throws at once, before any registration is made.
        if (cancellationToken.IsCancellationRequested)
            throw new TaskCanceledException(Task.FromCanceled(cancellationToken));

        if (timeout == TimeSpan.Zero)
            return handle.WaitOne(0);

        RegisteredWaitHandle? registeredHandle = null;
        CancellationTokenRegistration tokenRegistration = default;
        try
        {
            var tcs = new TaskCompletionSource<bool>();

            registeredHandle = ThreadPool.RegisterWaitForSingleObject(
                handle,
                (_, timedOut) => ((TaskCompletionSource<bool>)_!).TrySetResult(!timedOut),
                tcs,
                timeout,
                executeOnlyOnce: true);
            tokenRegistration = cancellationToken.Register(
                _ => ((TaskCompletionSource<bool>)_!).TrySetCanceled(cancellationToken),
                tcs);

            return await tcs.Task;
        }
        finally
        {
            // Both registrations are released whichever way the wait ended, so neither the
            // thread-pool wait nor the token callback outlives the call.
            registeredHandle?.Unregister(null);
            tokenRegistration.Dispose();
        }
    }
}
