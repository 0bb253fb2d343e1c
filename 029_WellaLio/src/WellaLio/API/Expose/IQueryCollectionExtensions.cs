/*
 * Unlike the header lookup, a repeated query key is accepted: "?key=a&key=b" yields "b", the last
 * value.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.AspNetCore.Http;

namespace WellaLio.API.Expose;

internal static class IQueryCollectionExtensions
{
    internal static bool TryGetAccessToken(this IQueryCollection self, string key, [NotNullWhen(true)] out string? result)
    {
        if (self.TryGetValue(key, out var value))
        {
            result = value.Last()!;
            return true;
        }

        result = null;
        return false;
    }
}
