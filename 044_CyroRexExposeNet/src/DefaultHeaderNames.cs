/*
 * Holds the lowercase HTTP header names used for the request id, agent, original host and
 * forwarded host, with a legacy header name kept in a nested class.
 */
namespace CyroRex.Expose.Net
{
    public static class DefaultHeaderNames
    {
        public static readonly string XExposeRequestId = "x-expose-request-id";
        public static readonly string XExposeAgent = "x-expose-agent";
        public static readonly string XExposeOriginalHost = "x-expose-original-host";
        public static readonly string XForwardedHost = "x-forwarded-host";

        public static class Legacy
        {
            public static readonly string XExposedBy = "x-exposed-by";
        }
    }
}
