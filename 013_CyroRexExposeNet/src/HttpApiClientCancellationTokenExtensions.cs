/*
 * Awaits cancellation of a token through its wait handle; each overload returns a task that
 * completes when the token is cancelled, or after the timeout when one is given.
 */
namespace CyroRex.Expose.Net;

public static class HttpApiClientCancellationTokenExtensions
{
    public static Task WaitAsync(this CancellationToken self)
    {
        return self.WaitHandle.WaitOneAsync();
    }

    public static Task WaitAsync(this CancellationToken self, TimeSpan timeout)
    {
        // After the timeout the task finishes without throwing, so callers cannot tell from this
        // Task alone whether cancellation happened.
        return self.WaitHandle.WaitOneAsync(timeout);
    }

    public static Task WaitAsync(this CancellationToken self, TimeSpan timeout, CancellationToken cancellationToken)
    {
        return self.WaitHandle.WaitOneAsync(timeout, cancellationToken);
    }
}
