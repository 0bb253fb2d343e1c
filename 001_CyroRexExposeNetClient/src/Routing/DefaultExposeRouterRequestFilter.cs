/*
 * Matches a request against optional method, version and URI criteria. A criterion left null
 * accepts anything, so All, which sets none of them, matches every request. The checks run in
 * order and stop at the first one that rejects. Equality compares the three criteria structurally,
 * so filters built separately from the same patterns compare equal.
 */
using System;
using System.Net.Http;

namespace CyroRex.Expose.Net.Client.Routing;

public sealed class DefaultExposeRouterRequestFilter : IExposeRouterRequestFilter, IEquatable<DefaultExposeRouterRequestFilter>
{
    public static DefaultExposeRouterRequestFilter All = new();

    public DefaultOneOfRegexFilter<HttpMethod>? HttpMethod { get; init; }
    public DefaultOneOfRegexFilter<Version>? HttpVersion { get; init; }
    public DefaultExposeRouterRequestUriFilter? Uri { get; init; }

    public bool Matches(HttpRequestMessage requestMessage)
    {
        // Comparing with '== false' lets a null filter, whose result is null, pass; only an
        // explicit non-match rejects the request.
        if (HttpMethod?.Matches(requestMessage.Method) == false)
        {
            return false;
        }

        if (HttpVersion?.Matches(requestMessage.Version) == false)
        {
            return false;
        }

        // The URI filter receives RequestUri as it stands, and that filter throws if the URI is
        // relative.
        if (Uri?.Matches(requestMessage.RequestUri) == false)
        {
            return false;
        }

        return true;
    }

    #region IEquatable

    /// <summary>
    /// Hashes the same three members that Equals compares, so equal filters get equal hashes.
    /// </summary>
    public override int GetHashCode()
    {
        var hashCode = new HashCode();
        hashCode.Add(HttpMethod);
        hashCode.Add(HttpVersion);
        hashCode.Add(Uri);
        return hashCode.ToHashCode();
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as DefaultExposeRouterRequestFilter);
    }

    public bool Equals(DefaultExposeRouterRequestFilter? other)
    {
        return Equals(this, other);
    }

    public static bool Equals(DefaultExposeRouterRequestFilter? left, DefaultExposeRouterRequestFilter? right)
    {
        if (ReferenceEquals(left, right)) return true;
        if (left is null || right is null) return false;

        return DefaultOneOfRegexFilter<HttpMethod>.Equals(left.HttpMethod, right.HttpMethod) &&
               DefaultOneOfRegexFilter<Version>.Equals(left.HttpVersion, right.HttpVersion) &&
               DefaultExposeRouterRequestUriFilter.Equals(left.Uri, right.Uri);
    }

    #endregion
}
