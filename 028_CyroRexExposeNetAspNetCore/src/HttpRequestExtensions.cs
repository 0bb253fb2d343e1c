/*
 * Treats a request as coming through an Expose endpoint only when it carries a single non-empty
 * request id, a parsable client agent and an original host, and packs those values into
 * IncomingExposeRequestInfo.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.AspNetCore.Http;

namespace CyroRex.Expose.Net.AspNetCore
{
    public static class HttpRequestExtensions
    {
        public static bool IsExposeEndpointRequest(
            this HttpRequest self,
            [NotNullWhen(true)] out IncomingExposeRequestInfo? info)
        {
            // The checks short-circuit in order, so later headers are not read once an earlier
            // check fails.
            if (
                self.Headers.TryGetExposeRequestId(out var requestId)
                && !string.IsNullOrEmpty(requestId)
                && self.Headers.TryGetExposeClientAgent(out var agent)
                && self.Headers.TryGetOriginalHost(out var originalHost))
            {
                info = new IncomingExposeRequestInfo(requestId, agent, originalHost);
                return true;
            }

            info = null;
            return false;
        }
    }
}
