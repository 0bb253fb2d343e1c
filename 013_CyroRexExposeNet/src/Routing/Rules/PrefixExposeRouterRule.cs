/*
 * A rule that matches every request and prefixes the request URI's path and query. The prefixes
 * are normalized to empty strings and captured in a rewriter closure at construction. The action
 * defaults to null.
 */
using System.Net.Http;

namespace CyroRex.Expose.Net.Routing.Rules;

public class PrefixExposeRouterRule : DefaultExposeRouterRule
{
    public PrefixExposeRouterRule(
        string? pathPrefix = default,
        string? queryPrefix = default,
        RouteAction? action = default,
        string? name = default) :
    base(
        filter: DefaultExposeRouterRequestFilter.All,
        rewriter: CreateRewriter(pathPrefix ?? string.Empty, queryPrefix ?? string.Empty),
         action: action,
        name: name)
    {
        // These are the same normalized values the rewriter closure captured.
        PathPrefix = pathPrefix ?? string.Empty;
        QueryPrefix = queryPrefix ?? string.Empty;
    }

    public string PathPrefix { get; }
    public string QueryPrefix { get; }

    private static void Rewrite(HttpRequestMessage requestMessage, string pathPrefix, string queryPrefix)
    {
        var originalUri = requestMessage.RequestUri;
        // A request with no URI is left as it is.
        if (originalUri is null)
        {
            return;
        }

        // Both parts are rebuilt from UriBuilder, and the rebuilt URI replaces RequestUri in
        // place.
        var uriBuilder = new UriBuilder(originalUri);
        uriBuilder.Path = CombinePath(pathPrefix, uriBuilder.Path);
        uriBuilder.Query = CombineQuery(queryPrefix, uriBuilder.Query);

        requestMessage.RequestUri = uriBuilder.Uri;
    }

    /// <summary>
    /// Example: prefix "/api/" and path "/users" trim to "/api" and "users", giving "/api/users".
    /// </summary>
    private static string? CombinePath(string? first, string? second)
    {
        // An empty prefix returns the path untouched, slashes included.
        if (string.IsNullOrEmpty(first))
        {
            return second;
        }

        var left = first.AsSpan();
        var right = second.AsSpan();

        while (!left.IsEmpty && left[^1] == '/')
        {
            left = left[..^1];
        }
        while (!right.IsEmpty && right[0] == '/')
        {
            right = right[1..];
        }

        // An empty remaining path, such as "/", yields just the trimmed prefix: "/api/" with "/"
        // gives "/api".
        if (!right.IsEmpty)
        {
            return $"{left}/{right}";
        }

        return left.ToString();
    }

    /// <summary>
    /// Example: prefix "a=1" and query "?b=2" give "a=1&amp;b=2".
    /// </summary>
    private static string? CombineQuery(string? first, string? second)
    {
        var left = first.AsSpan();
        var right = second.AsSpan();

        while (!left.IsEmpty && left[0] == '?')
        {
            left = left[1..];
        }
        while (!right.IsEmpty && right[0] == '?')
        {
            right = right[1..];
        }

        // If either side is empty, the other is returned without the '&' and with its leading '?'
        // removed.
        if (!left.IsEmpty)
        {
            if (!right.IsEmpty)
            {
                return $"{left}&{right}";
            }

            return left.ToString();
        }

        return right.ToString();
    }

    /// <summary>
    /// Captures the normalized prefixes so each call applies the same rewrite.
    /// </summary>
    private static DefaultExposeRouterRequestRewriter CreateRewriter(string pathPrefix, string queryPrefix)
    {
        return new DefaultExposeRouterRequestRewriter(requestMessage =>
        {
            Rewrite(requestMessage, pathPrefix, queryPrefix);
        });
    }
}
