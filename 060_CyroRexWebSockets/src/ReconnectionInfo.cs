using System.Diagnostics.CodeAnalysis;

namespace CyroRex.WebSockets;

/// <summary>
/// Contains information about the reconnection.
/// </summary>
public sealed class ReconnectionInfo
{
    private readonly bool _isManual;
    /// <summary>
    /// The constructor does not check its arguments. Callers must pass a non-null attempt, reason
    /// and policy whenever isManual is false, because IsManual tells the compiler those members are
    /// non-null in that case.
    /// </summary>
    internal ReconnectionInfo(bool isManual, int? retryAttempt, RetryReason? retryReason, IRetryPolicy? retryPolicy)
    {
        _isManual = isManual;
        RetryAttempt = retryAttempt;
        RetryReason = retryReason;
        RetryPolicy = retryPolicy;
    }

    /// <summary>
    /// Gets a value indicating whether the reconnection attempt is initiated by the user or the WebSocket connection was lost.
    /// </summary>
    [MemberNotNullWhen(false, nameof(RetryAttempt), nameof(RetryReason), nameof(RetryPolicy))]
    public bool IsManual => _isManual;

    /// <summary>
    /// The consecutive number of the current retry attempt if <see cref="IsManual"/> is set to false.
    /// </summary>
    public int? RetryAttempt { get; }

    /// <summary>
    /// Retry reason if <see cref="IsManual"/> is set to false.
    /// </summary>
    public RetryReason? RetryReason { get; }

    /// <summary>
    /// Retry policy that triggered the <see cref="ReconnectionInfo"/> if <see cref="IsManual"/> is set to false.
    /// </summary>
    public IRetryPolicy? RetryPolicy { get; }
}
