/*
 * Provides URI helpers: one rebuilds a URI with a subdomain through a UriBuilder extension, and
 * the other splits a path-and-query string at its first '?'.
 */
using Microsoft.AspNetCore.Http;
using System;

namespace CyroRex.Expose.Net.Client;

internal static class UriHelper
{
    internal static Uri GetSubdomainUrl(Uri uri, string subdomain)
    {
        var uriBuilder = new UriBuilder(uri);
        // WithSubdomain is an extension that returns the builder to use from here on.
        uriBuilder = uriBuilder.WithSubdomain(subdomain);
        return uriBuilder.Uri;
    }

    public static (PathString, QueryString) ParsePathAndQueryString(string pathAndQueryString)
    {
        if (string.IsNullOrEmpty(pathAndQueryString))
        {
            // Both a null and an empty input give an empty path and an empty query.
            return (PathString.Empty, QueryString.Empty);
        }

        var pathEndIndex = pathAndQueryString.IndexOf('?');
        PathString path;
        QueryString query = default;

        if (pathEndIndex != -1)
        {
            path = new PathString(pathAndQueryString.Substring(0, pathEndIndex));
            // The query keeps its leading '?', so '/a?b=1' gives the path '/a' and the query
            // '?b=1'. With no '?', the query stays empty. A non-empty path that does not start
            // with '/' makes PathString throw.
            query = new QueryString(pathAndQueryString.Substring(pathEndIndex));
        }
        else
        {
            path = new PathString(pathAndQueryString);
        }

        return (path, query);
    }
}
