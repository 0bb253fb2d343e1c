/*
 * Matches an absolute URI component by component against optional patterns, using MatchesRegex
 * from the Filter base. The Uri overload wraps the URI in a UriBuilder and delegates to the
 * UriBuilder overload, so both share one sequence of checks that stops at the first failing
 * component. When no URI is given, every component reaches MatchesRegex as null. Equality and
 * hashing compare all seven criteria with ordinal string comparison.
 */
using System;

namespace CyroRex.Expose.Net.Client.Routing;

public sealed class DefaultExposeRouterRequestUriFilter : Filter<Uri>, IEquatable<DefaultExposeRouterRequestUriFilter>
{
    public string? Scheme { get; init; }
    public DefaultExposeRouterRequestUriUserInfoFilter? UserInfo { get; init; }
    public string? Host { get; init; }
    public string? Port { get; init; }
    public string? Path { get; init; }
    public string? Query { get; init; }
    public string? Fragment { get; init; }

    public override bool Matches(Uri? uri)
    {
        // A relative URI throws, while a null URI is passed on as a null builder.
        if (uri is not null && !uri.IsAbsoluteUri)
        {
            throw new ArgumentException("Expecting absolute URI.", nameof(uri));
        }

        var uriBuilder = uri is null ? null : new UriBuilder(uri);
        return Matches(uriBuilder);
    }

    public bool Matches(UriBuilder? uriBuilder)
    {
        if (!MatchesRegex(Scheme, uriBuilder?.Scheme)) return false;
        // Comparing with '== false' lets an unset UserInfo filter pass.
        if (UserInfo?.Matches((uriBuilder?.UserName, uriBuilder?.Password)) == false) return false;
        if (!MatchesRegex(Host, uriBuilder?.Host)) return false;
        // The port is compared as decimal text. UriBuilder fills in the scheme default, so an
        // https URI with no explicit port is tested as '443'.
        if (!MatchesRegex(Port, uriBuilder?.Port.ToString())) return false;
        // UriBuilder keeps the leading '/' of Path, the '?' of Query and the '#' of Fragment, for
        // example '?x=1', so patterns must allow for these characters.
        if (!MatchesRegex(Path, uriBuilder?.Path)) return false;
        if (!MatchesRegex(Query, uriBuilder?.Query)) return false;
        if (!MatchesRegex(Fragment, uriBuilder?.Fragment)) return false;

        return true;
    }

    #region IEquatable

    public override int GetHashCode()
    {
        var hashCode = new HashCode();
        hashCode.Add(Scheme, StringComparer.Ordinal);
        hashCode.Add(UserInfo);
        hashCode.Add(Host, StringComparer.Ordinal);
        hashCode.Add(Port, StringComparer.Ordinal);
        hashCode.Add(Path, StringComparer.Ordinal);
        hashCode.Add(Query, StringComparer.Ordinal);
        hashCode.Add(Fragment, StringComparer.Ordinal);
        return hashCode.ToHashCode();
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as DefaultExposeRouterRequestUriFilter);
    }

    public bool Equals(DefaultExposeRouterRequestUriFilter? other)
    {
        return Equals(this, other);
    }

    public static bool Equals(DefaultExposeRouterRequestUriFilter? left, DefaultExposeRouterRequestUriFilter? right)
    {
        if (ReferenceEquals(left, right)) return true;
        if (left is null || right is null) return false;

        return StringComparer.Ordinal.Equals(left.Scheme, right.Scheme) && 
               DefaultExposeRouterRequestUriUserInfoFilter.Equals(left.UserInfo, right.UserInfo) &&
               StringComparer.Ordinal.Equals(left.Host, right.Host) &&
               StringComparer.Ordinal.Equals(left.Port, right.Port) &&
               StringComparer.Ordinal.Equals(left.Path, right.Path) &&
               StringComparer.Ordinal.Equals(left.Query, right.Query) &&
               StringComparer.Ordinal.Equals(left.Fragment, right.Fragment);
    }

    #endregion
}
