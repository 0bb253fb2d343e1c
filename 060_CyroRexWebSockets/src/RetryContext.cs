using CommunityToolkit.Diagnostics;

namespace CyroRex.WebSockets;

/// <summary>
/// Passed to a retry policy so it can pick the delay for the next reconnect attempt.
/// </summary>
public sealed class RetryContext
{
    internal RetryContext(int retryAttempt, DisconnectionInfo? disconnectionInfo, IRetryPolicy retryPolicy)
    {
        // Attempts are counted from 1; sequential policies turn this into a list index by
        // subtracting one.
        Guard.IsGreaterThan(retryAttempt, 0);

        RetryAttempt = retryAttempt;
        // A missing disconnection yields a null reason rather than an error.
        RetryReason = disconnectionInfo is not null ? new RetryReason(disconnectionInfo) : null;
        RetryPolicy = retryPolicy;
    }

    /// <summary>
    /// Gets the count of failed retries since the last successful reconnect.
    /// </summary>
    public int RetryAttempt { get; }

    /// <summary>
    /// Gets the reason why the reconnecting is being initiated.
    /// </summary>
    public RetryReason? RetryReason { get; }

    /// <summary>
    /// Gets the defining policy responsible for the reconnect delay calculation.
    /// </summary>
    public IRetryPolicy RetryPolicy { get; }
}
