/*
 * Carries what was read from an expose request's headers: the request id, the parsed exposed-by
 * value, and the host the request was first sent to. The handler compares that host against the
 * configured server.
 */
using CyroRex.Expose.Net.AspNetCore;

namespace CyroRex.Expose.Net.AspNetCore.Authentication;

public sealed class IncomingExposeRequestInfo
{
    public IncomingExposeRequestInfo(string requestId, ExposedBy exposedBy, string originalHost)
    {
        RequestId = requestId;
        ExposedBy = exposedBy;
        OriginalHost = originalHost;
    }

    public string RequestId { get; init; }

    public ExposedBy ExposedBy { get; init; }

    public string OriginalHost { get; init; }
}
