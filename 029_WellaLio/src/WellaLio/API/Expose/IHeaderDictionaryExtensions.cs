/*
 * Header lookups used by HttpRequestExtensions; each one returns false with a null result when its
 * header is missing. The id, ExposedBy and access-token readers need exactly one value. The two
 * host readers accept a repeated header and take its last value.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.AspNetCore.Http;
using CyroRex.Expose.Net;

namespace WellaLio.API.Expose;

internal static class IHeaderDictionaryExtensions
{
    internal static bool TryGetExposeRequestId(this IHeaderDictionary self, [NotNullWhen(true)] out string? result)
    {
        // A header sent twice (Count 2) is rejected instead of having one of its values picked.
        if (self.TryGetValue(DefaultHeaderNames.XExposeRequestId, out var parameters) && parameters.Count == 1)
        {
            result = parameters.First()!;
            return true;
        }

        result = null;
        return false;
    }

    internal static bool TryGetExposedBy(this IHeaderDictionary self, [NotNullWhen(true)] out ExposedBy? result)
    {
        if (self.TryGetValue(DefaultHeaderNames.Legacy.XExposedBy, out var parameters) && parameters.Count == 1)
        {
            // A single value that does not parse, for example one with no space, still returns
            // false with a null result.
            if (ExposedBy.TryParse(parameters.First()!, out result))
            {
                return true;
            }
        }

        result = null;
        return false;
    }

    internal static bool TryGetAccessToken(this IHeaderDictionary self, string headerName, [NotNullWhen(true)] out string? result)
    {
        if (self.TryGetValue(headerName, out var parameters) && parameters.Count == 1)
        {
            result = parameters.First()!;
            return true;
        }

        result = null;
        return false;
    }

    internal static bool TryGetForwardedHost(this IHeaderDictionary self, [NotNullWhen(true)] out string? result)
    {
        if (self.TryGetValue(DefaultHeaderNames.XForwardedHost, out var parameters))
        {
            // With values ["a", "b"] this returns "b", the last one added.
            result = parameters.Last()!;
            return true;
        }

        result = null;
        return false;
    }

    internal static bool TryGetOriginalHost(this IHeaderDictionary self, [NotNullWhen(true)] out string? result)
    {
        if (self.TryGetValue(DefaultHeaderNames.XExposeOriginalHost, out var parameters))
        {
            result = parameters.Last()!;
            return true;
        }

        result = null;
        return false;
    }
}
