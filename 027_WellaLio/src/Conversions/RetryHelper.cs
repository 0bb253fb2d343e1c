using System;
using System.Threading;
using System.Threading.Tasks;

namespace Conversions;

/// <summary>Runs an operation again after a delay while it fails with a transient error.</summary>
internal static class RetryHelper
{
    /// <summary>
    /// Runs <paramref name="operation"/> once and retries it up to <paramref name="retryCount"/>
    /// times while <paramref name="isTransient"/> accepts the error, waiting
    /// <paramref name="retryDelay"/> between attempts. <paramref name="onError"/> is told of each
    /// failure and whether another attempt follows; the last failure is rethrown. Errors that are
    /// not transient propagate at once.
    /// </summary>
    public static async Task ExecuteAsync(Func<CancellationToken, Task> operation, int retryCount, TimeSpan retryDelay,
        Func<Exception, bool> isTransient, Action<Exception, bool> onError, CancellationToken cancellationToken)
    {
        if (operation is null)
            throw new ArgumentNullException(nameof(operation));
        if (isTransient is null)
            throw new ArgumentNullException(nameof(isTransient));

        for (int attempt = 0; ; attempt++)
        {
            try
            {
                await operation(cancellationToken).ConfigureAwait(false);
                return;
            }
            catch (Exception ex) when (isTransient(ex))
            {
                bool willRetry = attempt < retryCount;
                onError?.Invoke(ex, willRetry);
                if (!willRetry)
                    throw;
            }

            await Task.Delay(retryDelay, cancellationToken).ConfigureAwait(false);
        }
    }
}
