/*
 * A failure reason whose code is always ServerError; only the message and meta vary.
 */
using CyroRex.Metadata;
using Newtonsoft.Json;

namespace CyroRex.Expose.Net.Proxy;

/// <summary>
/// The tunnel server itself failed, with code ServerError.
/// </summary>
public sealed record ProxyServerErrorFailureReason
    : ProxyFailureReason
{
    /// <summary>
    /// Newtonsoft.Json uses this constructor when deserializing; exception and data stay null.
    /// </summary>
    [JsonConstructor]
    public ProxyServerErrorFailureReason( string? message = null, ReadOnlyMeta? meta = null )
        : base(
            code: ProxyFailureReasonCode.ServerError,
            message: message,
            exception: null,
            data: null,
            meta: meta )
    {
    }
}
