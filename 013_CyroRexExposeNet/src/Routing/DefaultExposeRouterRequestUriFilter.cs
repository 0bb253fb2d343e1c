/*
 * Tests an absolute URI against regex patterns held as text for scheme, user info, host, port,
 * path, query and fragment. Matches(Uri) rejects relative URIs, wraps an absolute one in a
 * UriBuilder, and hands over to Matches(UriBuilder), which checks each component in that fixed
 * order and returns false at the first pattern that fails. A null URI is not rejected: every
 * component then reaches its check as null. Equality and hashing compare the pattern strings
 * ordinally, so patterns that differ only in case count as different filters.
 */
namespace CyroRex.Expose.Net.Routing;

public sealed class DefaultExposeRouterRequestUriFilter :
    Filter<Uri>,
    IEquatable<DefaultExposeRouterRequestUriFilter>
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
        // A null URI is let through to the component checks, while a relative one throws here,
        // because UriBuilder needs an absolute URI to split into parts.
        if (uri is not null &&
            uri.IsAbsoluteUri == false)
        {
            throw new ArgumentException(@"Expecting absolute URI.", nameof(uri));
        }

        var uriBuilder = uri is null ? null : new UriBuilder(uri);

        return Matches(uriBuilder);
    }

    public bool Matches(UriBuilder? uriBuilder)
    {
        if (MatchesRegex(Scheme, uriBuilder?.Scheme) == false)
        {
            return false;
        }

        // User name and password travel as one tuple to the user-info filter; a null UserInfo
        // makes the comparison false, so the step is skipped.
        if (UserInfo?.Matches((uriBuilder?.UserName, uriBuilder?.Password)) == false)
        {
            return false;
        }

        if (MatchesRegex(Host, uriBuilder?.Host) == false)
        {
            return false;
        }

        // The int port is turned into its decimal text, so the Port pattern is matched against a
        // string such as "8080".
        if (MatchesRegex(Port, uriBuilder?.Port.ToString()) == false)
        {
            return false;
        }

        if (MatchesRegex(Path, uriBuilder?.Path) == false)
        {
            return false;
        }

        if (MatchesRegex(Query, uriBuilder?.Query) == false)
        {
            return false;
        }

        if (MatchesRegex(Fragment, uriBuilder?.Fragment) == false)
        {
            return false;
        }

        return true;
    }


    public override int GetHashCode()
    {
        var hashCode = new HashCode();
        // Ordinal hashing of the pattern text matches the ordinal comparison in Equals, so equal
        // filters always hash alike.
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
        if (ReferenceEquals(left, right) == true)
        {
            return true;
        }

        if (left is null || right is null)
        {
            return false;
        }

        return
            StringComparer.Ordinal.Equals(left.Scheme, right.Scheme) &&
            DefaultExposeRouterRequestUriUserInfoFilter.Equals(left.UserInfo, right.UserInfo) &&
            StringComparer.Ordinal.Equals(left.Host, right.Host) &&
            StringComparer.Ordinal.Equals(left.Port, right.Port) &&
            StringComparer.Ordinal.Equals(left.Path, right.Path) &&
            StringComparer.Ordinal.Equals(left.Query, right.Query) &&
            StringComparer.Ordinal.Equals(left.Fragment, right.Fragment);
    }
}
