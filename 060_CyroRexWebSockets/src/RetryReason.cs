/*
 * Snapshot of why a connection dropped, copied field by field from DisconnectionInfo so a retry
 * policy can inspect it.
 */
using System.Net.WebSockets;

namespace CyroRex.WebSockets;

public sealed class RetryReason
{
    internal RetryReason(DisconnectionInfo disconnectionInfo)
    {
        // Only drops not caused by the user can become a retry reason; the ByUser type throws
        // ArgumentException.
        if (disconnectionInfo is not null && disconnectionInfo.Type == DisconnectionType.ByUser)
            throw new ArgumentException("Invalid retry reason.");

        Type = disconnectionInfo.Type;
        CloseStatus = disconnectionInfo.CloseStatus;
        CloseStatusDescription = disconnectionInfo.CloseStatusDescription;
        Exception = disconnectionInfo.Exception;
    }

    public DisconnectionType Type { get; }

    public WebSocketCloseStatus? CloseStatus { get; }

    public string? CloseStatusDescription { get; }

    public Exception? Exception { get; }
}
