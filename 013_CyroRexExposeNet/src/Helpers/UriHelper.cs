/*
 * Builds an absolute Uri from a base Uri and a relative path-and-query string. CreateUri calls
 * ParsePathAndQueryString to split the string at the first '?' into an ASP.NET Core PathString and
 * QueryString, then appends the path and sets the query on a Flurl Url.
 */
using Flurl;
using Microsoft.AspNetCore.Http;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace CyroRex.Expose.Net.Helpers
{
    internal static class UriHelper
    {
        internal static Uri CreateUri(Uri baseUri, string pathAndQueryString)
        {
            var url = new Url(baseUri);

            var (path, queryString) = ParsePathAndQueryString(pathAndQueryString);

            _ = url.AppendPathSegment(path, fullyEncode: false);
            // Query parameters with null values are dropped instead of being written out.
            _ = url.SetQueryParams(queryString.Value, NullValueHandling.Remove);

            return url.ToUri();
        }

        [ExcludeFromCodeCoverage]
        public static (PathString path, QueryString queryString) ParsePathAndQueryString(string? pathAndQueryString)
        {
            // Null and empty input both yield an empty path and an empty query.
            if (string.IsNullOrEmpty(pathAndQueryString)) return (PathString.Empty, QueryString.Empty);

            var queryStringIndex = pathAndQueryString.IndexOf('?');

            var path = default(PathString);
            var qs = default(QueryString);

            // Without a '?', the whole input is the path and the query stays default.
            if (queryStringIndex != -1)
            {
                path = ToPathString(pathAndQueryString[..queryStringIndex]);
                // Keeps the leading '?' so QueryString accepts it; "a/b?x=1" gives path "/a/b" and
                // query "?x=1".
                qs = new QueryString(pathAndQueryString[queryStringIndex..]);
            }
            else
            {
                path = ToPathString(pathAndQueryString);
            }

            return (path, qs);
        }

        /// <summary>
        /// An empty value stays empty, and "/x" is kept as is.
        /// </summary>
        private static PathString ToPathString(string value) =>
            new PathString(value.Length == 0 || value[0] == '/' ? value : "/" + value);
    }
}
