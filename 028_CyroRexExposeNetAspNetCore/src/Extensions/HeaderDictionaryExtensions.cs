/*
 * Reads the expose-related headers, each through a Try method that returns false when the header
 * is absent. The request-id, exposed-by and access-token readers accept a header only when it has
 * exactly one value, so a repeated header counts as missing. The two host readers instead take the
 * last of several values.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;

namespace CyroRex.Expose.Net.AspNetCore.Extensions;

internal static class HeaderDictionaryExtensions
{
    internal static bool TryGetExposeRequestId(this IHeaderDictionary self, [NotNullWhen(true)] out string? result)
    {
        if (self.TryGetValue(DefaultHeaderNames.XExposeRequestId, out var values) && values.Count == 1)
        {
            result = values.First();
            return true;
        }

        result = null;
        return false;
    }

    internal static bool TryGetExposedBy(this IHeaderDictionary self, [NotNullWhen(true)] out ExposedBy? result)
    {
        // This reads the legacy header name. A single value that fails to parse still returns
        // false, with result reset to null.
        if (self.TryGetValue(DefaultHeaderNames.Legacy.XExposedBy, out var values) && values.Count == 1)
            if (ExposedBy.TryParse(values[0], out result))
                return true;

        result = null;
        return false;
    }

    internal static bool TryGetAccessToken(this IHeaderDictionary self, string headerName, [NotNullWhen(true)] out string? result)
    {
        if (self.TryGetValue(headerName, out var values) && values.Count == 1)
        {
            result = values.First();
            return true;
        }

        result = null;
        return false;
    }

    internal static bool TryGetForwardedHost(this IHeaderDictionary self, [NotNullWhen(true)] out string? result)
    {
        // If the header repeats, the last value is used.
        if (self.TryGetValue(DefaultHeaderNames.XForwardedHost, out StringValues values))
        {
            result = values.Last();
            return true;
        }

        result = null;
        return false;
    }

    internal static bool TryGetOriginalHost(this IHeaderDictionary self, [NotNullWhen(true)] out string? result)
    {
        if (self.TryGetValue(DefaultHeaderNames.XExposeOriginalHost, out StringValues values))
        {
            result = values.Last();
            return true;
        }

        result = null;
        return false;
    }
}
