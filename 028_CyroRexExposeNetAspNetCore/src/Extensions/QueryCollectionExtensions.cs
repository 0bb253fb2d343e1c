/*
 * Reads the access token from the query string. If the key repeats, as in
 * ?access_token=a&access_token=b, the last value "b" is used.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Microsoft.AspNetCore.Http;

namespace CyroRex.Expose.Net.AspNetCore.Extensions;

internal static class QueryCollectionExtensions
{
    internal static bool TryGetAccessToken(this IQueryCollection self, string key, [NotNullWhen(true)] out string? result)
    {
        if (self.TryGetValue(key, out var values))
        {
            result = values.Last();
            return true;
        }

        result = null;
        return false;
    }
}
