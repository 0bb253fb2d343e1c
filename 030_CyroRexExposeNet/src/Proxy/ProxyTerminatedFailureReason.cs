using CyroRex.Metadata;
using Newtonsoft.Json;

namespace CyroRex.Expose.Net.Proxy;

/// <summary>
/// The proxied request was ended before it was answered, with code Terminated.
/// </summary>
public sealed record ProxyTerminatedFailureReason
    : ProxyFailureReason<ProxyTerminationFailureReasonData>
{
    public ProxyTerminatedFailureReason( ProxyTerminationReason reason, string? message = null )
        : this( new ProxyTerminationFailureReasonData( reason ), message )
    {
    }

    /// <summary>
    /// Newtonsoft uses this overload when reading. Its parameters bind to JSON properties by name,
    /// so renaming data or message breaks deserialization. A null message gets a text built from
    /// data.Reason.
    /// </summary>
    [JsonConstructor]
    public ProxyTerminatedFailureReason( ProxyTerminationFailureReasonData data, string? message = null )
        : base(
            code: ProxyFailureReasonCode.Terminated,
            message: message ?? $"Proxy request was terminated: {data.Reason}",
            exception: null,
            data: data,
            meta: ReadOnlyMeta.Empty )
    {
    }
}
