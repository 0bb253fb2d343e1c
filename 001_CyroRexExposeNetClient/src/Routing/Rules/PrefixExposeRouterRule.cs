/*
 * Rule that rewrites a request URI by putting a fixed path and query in front of the existing
 * ones.
 */
using Microsoft.AspNetCore.Http;

namespace CyroRex.Expose.Net.Client.Routing.Rules;

public class PrefixExposeRouterRule : DefaultExposeRouterRule
{
    public PathString PathPrefix { get; }
    public QueryString QueryPrefix { get; }

    private static void Rewrite(HttpRequestMessage requestMessage, PathString pathPrefix, QueryString queryPrefix)
    {
        // A request without a URI is left unchanged.
        if (requestMessage.RequestUri is Uri uri)
        {
            UriBuilder uriBuilder = new(uri);
            // Example: prefixes "/api" and "?a=1" turn path "/x" with query "?b=2" into "/api/x"
            // with "?a=1&b=2", because QueryString.Add joins the two with "&".
            uriBuilder.Path = pathPrefix + new PathString(uriBuilder.Path);
            uriBuilder.Query = queryPrefix.Add(new QueryString(uriBuilder.Query)).ToString();

            requestMessage.RequestUri = uriBuilder.Uri;
        }
    }

    private static DefaultExposeRouterRequestRewriter CreateRewriter(PathString pathPrefix, QueryString queryPrefix)
        => new(requestMessage => Rewrite(requestMessage, pathPrefix, queryPrefix));
}
