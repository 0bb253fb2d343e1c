using Newtonsoft.Json;

namespace CyroRex.Expose.Net.Proxy;

/// <summary>
/// Data of a terminated proxy request: the reason, and whether a cancellation was requested.
/// </summary>
public sealed record ProxyTerminationFailureReasonData
{
    [JsonConstructor]
    public ProxyTerminationFailureReasonData(ProxyTerminationReason reason, bool isCancellationRequested = false)
    {
        Reason = reason;
        IsCancellationRequested = isCancellationRequested;
    }

    public ProxyTerminationFailureReasonData(ProxyTerminationReason reason, CancellationToken cancellationToken)
        : this(reason, cancellationToken.IsCancellationRequested)
    {
    }

    public ProxyTerminationReason Reason { get; init; }

    public bool IsCancellationRequested { get; init; }
}
