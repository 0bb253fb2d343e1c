/*
 * Matches a user name and password pair against two optional patterns, each checked by
 * MatchesRegex from the Filter base, and both must pass. The URI filter passes in the pair taken
 * from its UriBuilder. Equality and hashing compare the two patterns ordinally, so filters with
 * the same pattern text are equal.
 */
using System;

namespace CyroRex.Expose.Net.Client.Routing;

public sealed class DefaultExposeRouterRequestUriUserInfoFilter : Filter<(string? UserName, string? Password)>, IEquatable<DefaultExposeRouterRequestUriUserInfoFilter>
{
    public string? UserName { get; init; }
    public string? Password { get; init; }

    public override bool Matches((string? UserName, string? Password) credentials)
    {
        // The user name is checked first, and a failure there returns false without testing the
        // password.
        if (!MatchesRegex(UserName, credentials.UserName)) return false;
        if (!MatchesRegex(Password, credentials.Password)) return false;

        return true;
    }

    #region IEquatable

    public override int GetHashCode()
    {
        var hashCode = new HashCode();
        hashCode.Add(UserName, StringComparer.Ordinal);
        hashCode.Add(Password, StringComparer.Ordinal);
        return hashCode.ToHashCode();
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as DefaultExposeRouterRequestUriUserInfoFilter);
    }

    public bool Equals(DefaultExposeRouterRequestUriUserInfoFilter? other)
    {
        return Equals(this, other);
    }

    public static bool Equals(DefaultExposeRouterRequestUriUserInfoFilter? left, DefaultExposeRouterRequestUriUserInfoFilter? right)
    {
        if (ReferenceEquals(left, right)) return true;
        if (left is null || right is null) return false;

        return StringComparer.Ordinal.Equals(left.UserName, right.UserName) &&
               StringComparer.Ordinal.Equals(left.Password, right.Password);
    }

    #endregion
}
