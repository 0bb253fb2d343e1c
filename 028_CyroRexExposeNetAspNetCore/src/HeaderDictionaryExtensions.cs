/*
 * Reads Expose-related values from request headers using the Try pattern, where the out value is
 * set on success and is null otherwise. The request-id and client-agent readers accept a header
 * only when it holds exactly one value, so a repeated header is treated as absent. The agent
 * reader falls back to a legacy header name when the current header is missing, repeated, null or
 * unparsable. The two host readers accept any number of values and take the last one.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.AspNetCore.Http;

namespace CyroRex.Expose.Net.AspNetCore
{
    internal static class HeaderDictionaryExtensions
    {
        /// <summary>
        /// A single empty value still returns true with an empty string, so callers that need a
        /// non-empty id must check for it themselves.
        /// </summary>
        internal static bool TryGetExposeRequestId(
            this IHeaderDictionary self,
            [NotNullWhen(true)] out string? result)
        {
            if (
                self.TryGetValue(DefaultHeaderNames.XExposeRequestId, out var values)
                && values.Count == 1)
            {
                result = values.First();
                return true;
            }

            result = null;
            return false;
        }

        internal static bool TryGetExposeClientAgent(
            this IHeaderDictionary self,
            [NotNullWhen(true)] out ExposeClientAgent? result)
        {
            if (
                self.TryGetValue(DefaultHeaderNames.XExposeAgent, out var values)
                && values.Count == 1
                && values[0] is not null
                && ExposeClientAgent.TryParse(values[0], out result))
            {
                return true;
            }

            // Reached after the current header failed at any step; TryParse may already have
            // written result, so it is overwritten here or reset to null below.
            if (
                self.TryGetValue(DefaultHeaderNames.Legacy.XExposedBy, out values)
                && values.Count == 1
                && values[0] is not null
                && ExposeClientAgent.TryParse(values[0], out result))
            {
                return true;
            }

            result = null;
            return false;
        }

        internal static bool TryGetForwardedHost(
            this IHeaderDictionary self,
            [NotNullWhen(true)] out string? result)
        {
            // With two entries such as a and b under this header, result is b.
            if (self.TryGetValue(DefaultHeaderNames.XForwardedHost, out var values))
            {
                // Last one wins, we want a host that is closest to this aspnetcore appplication.
                result = values.Last();
                return true;
            }

            result = null;
            return false;
        }

        internal static bool TryGetOriginalHost(
            this IHeaderDictionary self,
            [NotNullWhen(true)] out string? result)
        {
            // Same last-value rule as the forwarded host, applied to the Expose original-host
            // header.
            if (self.TryGetValue(DefaultHeaderNames.XExposeOriginalHost, out var values))
            {
                // Last one wins, we want a host that is closest to this aspnetcore appplication.
                result = values.Last();
                return true;
            }

            result = null;
            return false;
        }
    }
}
