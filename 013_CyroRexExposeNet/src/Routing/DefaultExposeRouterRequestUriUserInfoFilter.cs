namespace CyroRex.Expose.Net.Routing;

/// <summary>
/// Tests a URI's user name and password against two optional regex patterns held as text, and a
/// pair matches only when both checks pass. Equality and hashing use ordinal comparison of the two
/// pattern strings, so "Admin" and "admin" make different filters. The URI filter calls Matches
/// with the parts read from its UriBuilder.
/// </summary>
public sealed class DefaultExposeRouterRequestUriUserInfoFilter :
    Filter<(string UserName, string Password)>,
    IEquatable<DefaultExposeRouterRequestUriUserInfoFilter>
{
    public string? UserName { get; init; }
    public string? Password { get; init; }


    public override bool Matches((string UserName, string Password) credentials)
    {
        // The user name is checked first, and a failure there returns false without checking the
        // password.
        if (MatchesRegex(UserName, credentials.UserName) == false)
        {
            return false;
        }

        if (MatchesRegex(Password, credentials.Password) == false)
        {
            return false;
        }

        return true;
    }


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
        if (ReferenceEquals(left, right) == true)
        {
            return true;
        }

        if (left is null || right is null)
        {
            return false;
        }

        return
            StringComparer.Ordinal.Equals(left.UserName, right.UserName) &&
            StringComparer.Ordinal.Equals(left.Password, right.Password);
    }
}
