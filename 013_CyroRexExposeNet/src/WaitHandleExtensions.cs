/*
 * Adds helpers to test a WaitHandle without blocking and to await it with an optional timeout and
 * cancellation. The timed overloads funnel into the TimeSpan version, which registers a
 * thread-pool wait and completes a TaskCompletionSource from either the wait callback or the
 * cancellation token.
 */
namespace CyroRex.Expose.Net;

internal static class WaitHandleExtensions
{
    public static bool IsSet(this WaitHandle self)
    {
        // A zero timeout only samples the state, so this returns immediately: true when signaled.
        return self.WaitOne(0);
    }

    public static Task<bool> WaitOneAsync(this WaitHandle handle, CancellationToken cancellationToken = default)
    {
        // Timeout.Infinite is -1, which becomes a -1 ms TimeSpan, the value the thread-pool wait
        // treats as no timeout.
        return handle.WaitOneAsync(Timeout.Infinite, cancellationToken);
    }

    public static Task<bool> WaitOneAsync(this WaitHandle handle, int millisecondsTimeout, CancellationToken cancellationToken = default)
    {
        var timeout = TimeSpan.FromMilliseconds(millisecondsTimeout);
        return handle.WaitOneAsync(timeout, cancellationToken);
    }

    public static async Task<bool> WaitOneAsync(this WaitHandle handle, TimeSpan timeout, CancellationToken cancellationToken = default)
    {
        // An already-cancelled token fails before any registration is made, so nothing has to be
        // cleaned up.
        if (cancellationToken.IsCancellationRequested)
        {
            throw new TaskCanceledException(Task.FromCanceled(cancellationToken));
        }

        if (timeout == TimeSpan.Zero)
        {
            // http://msdn.microsoft.com/en-us/library/system.threading.waithandle.waitone.aspx
            // "If the millisecondsTimeout parameter is zero, the method does not
            //  block. It tests the state of the wait handle and returns immediately."
            return handle.WaitOne(0);
        }

        RegisteredWaitHandle registeredHandle = null;
        CancellationTokenRegistration tokenRegistration = default;

        try
        {
            var tcs = new TaskCompletionSource<bool>();

            // The callback receives timedOut, so the task result is true when the handle was
            // signaled and false when the timeout elapsed.
            void WaitHandleCallback(object state, bool timedOut)
                => ((TaskCompletionSource<bool>)state)!.TrySetResult(!timedOut);

            registeredHandle = ThreadPool.RegisterWaitForSingleObject(
                handle,
                WaitHandleCallback,
                tcs,
                timeout,
                executeOnlyOnce: true);

            // Cancellation races with the wait callback; TrySet* lets whichever comes first win
            // and the other becomes a no-op.
            tokenRegistration = cancellationToken.Register(
                state => ((TaskCompletionSource<bool>)state)!.TrySetCanceled(cancellationToken),
                tcs);

            return await tcs.Task;
        }
        finally
        {
            // Both registrations are released however the await ends, so no thread-pool wait or
            // token callback outlives the call.
            registeredHandle?.Unregister(waitObject: null);
            tokenRegistration.Dispose();
        }
    }
}
