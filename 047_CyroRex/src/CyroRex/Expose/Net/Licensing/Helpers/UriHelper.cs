/*
 * Joins a base URI with a relative path that may carry a query string. It splits the input at the
 * first '?', appends the path part without full encoding, and applies the query part through
 * Flurl.
 */
using Flurl;

namespace CyroRex.Expose.Net.Licensing.Helpers;

internal static class UriHelper
{
    internal static Uri CreateUri( Uri baseUri, string pathAndQueryString )
    {
        var uri = new Url( baseUri );
        (var path, var queryString) = ParsePathAndQueryString( pathAndQueryString );

        _ = uri
            .AppendPathSegment( path, fullyEncode: false )
            .SetQueryParams( queryString );

        return uri.ToUri();
    }

    /// <summary>
    /// Example: "a/b?x=1" gives ("a/b", "?x=1"), keeping the '?'. Input without '?' gives the whole
    /// input as the path and an empty query. Null input gives two empty strings.
    /// </summary>
    internal static (string, string) ParsePathAndQueryString( string pathAndQueryString )
    {
        var path = string.Empty;
        var queryString = string.Empty;

        if ( pathAndQueryString is not null )
        {
            var queryStringStarts = pathAndQueryString.IndexOf( '?' );
            if ( queryStringStarts != -1 )
            {
                path = pathAndQueryString[0..queryStringStarts];
                queryString = pathAndQueryString[queryStringStarts..];
            }
            else
            {
                path = pathAndQueryString;
            }
        }

        return (path, queryString);
    }
}
