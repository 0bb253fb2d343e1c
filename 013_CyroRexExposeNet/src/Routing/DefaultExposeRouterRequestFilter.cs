/*
 * Combines optional HTTP method, HTTP version and URI sub-filters into one request filter that a
 * request passes only when every configured sub-filter accepts it. A null sub-filter sets no
 * condition, so the shared All instance, which sets none, accepts any request. Equality and
 * hashing are built from the three sub-filters, so two filters with the same method and version
 * patterns and equal URI filters are equal.
 */
using System.Net.Http;

namespace CyroRex.Expose.Net.Routing;

public sealed class DefaultExposeRouterRequestFilter :
    IExposeRouterRequestFilter,
    IEquatable<DefaultExposeRouterRequestFilter>
{
    public static readonly DefaultExposeRouterRequestFilter All = new DefaultExposeRouterRequestFilter();

    public DefaultOneOfRegexFilter<HttpMethod>? HttpMethod { get; init; }
    public DefaultOneOfRegexFilter<Version>? HttpVersion { get; init; }
    public DefaultExposeRouterRequestUriFilter? Uri { get; init; }


    public bool Matches(HttpRequestMessage requestMessage)
    {
        // A null sub-filter makes the left side null, and null == false is false, so only an
        // actual non-match rejects; the checks run in order and stop at the first rejection.
        if (HttpMethod?.Matches(requestMessage.Method) == false)
        {
            return false;
        }

        if (HttpVersion?.Matches(requestMessage.Version) == false)
        {
            return false;
        }

        // RequestUri may be null here; a relative RequestUri makes the URI filter throw
        // ArgumentException instead of returning false.
        if (Uri?.Matches(requestMessage.RequestUri) == false)
        {
            return false;
        }

        return true;
    }


    public override int GetHashCode()
    {
        var hashCode = new HashCode();
        hashCode.Add(HttpMethod);
        hashCode.Add(HttpVersion);
        hashCode.Add(Uri);
        return hashCode.ToHashCode();
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as DefaultExposeRouterRequestFilter);
    }

    public bool Equals(DefaultExposeRouterRequestFilter? other)
    {
        return Equals(this, other);
    }

    public static bool Equals(DefaultExposeRouterRequestFilter? left, DefaultExposeRouterRequestFilter? right)
    {
        if (ReferenceEquals(left, right) == true)
        {
            return true;
        }

        if (left is null || right is null)
        {
            return false;
        }

        return
            DefaultOneOfRegexFilter<HttpMethod>.Equals(left.HttpMethod, right.HttpMethod) &&
            DefaultOneOfRegexFilter<Version>.Equals(left.HttpVersion, right.HttpVersion) &&
            DefaultExposeRouterRequestUriFilter.Equals(left.Uri, right.Uri);
    }
}
