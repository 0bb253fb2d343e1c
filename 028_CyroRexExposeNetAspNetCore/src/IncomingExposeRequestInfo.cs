/*
 * Immutable holder for the values taken from an Expose endpoint request. Only this assembly can
 * create it, and the constructor's guards throw on a null or empty id or host, or a null agent.
 */
using CommunityToolkit.Diagnostics;

namespace CyroRex.Expose.Net.AspNetCore
{
    public sealed class IncomingExposeRequestInfo
    {
        internal IncomingExposeRequestInfo(
            string exposeRequestId,
            ExposeClientAgent exposeClientAgent,
            string originalHost)
        {
            Guard.IsNotNullOrEmpty(exposeRequestId);
            Guard.IsNotNull(exposeClientAgent);
            Guard.IsNotNullOrEmpty(originalHost);

            ExposeRequestId = exposeRequestId;
            ExposedClientAgent = exposeClientAgent;
            OriginalHost = originalHost;
        }

        public string ExposeRequestId { get; }

        public ExposeClientAgent ExposedClientAgent { get; }

        public string OriginalHost { get; }
    }
}
