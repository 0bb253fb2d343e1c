/*
 * Holds an immutable set of user roles, where add and remove return new instances and leave the
 * original unchanged. Membership checks go through UserRole.IsAllowed, so Has also succeeds for a
 * role that sits beneath one that is held. Sets can be parsed from and written to a separated
 * string, and the output is sorted so equal sets format the same.
 */
using System.Collections;
using System.Collections.Immutable;
using CommunityToolkit.Diagnostics;

namespace CyroRex.Expose.Net.Users;

public sealed class UserRoles : IReadOnlyCollection<UserRole>, IEquatable<UserRoles>
{
    private readonly IImmutableSet<UserRole> _roles;

    public static readonly UserRoles None = new(Array.Empty<UserRole>());

    public UserRoles(IEnumerable<UserRole> roles)
    {
        if (roles == null)
        {
            throw new ArgumentNullException(nameof(roles));
        }

        // The default equality of UserRole applies, so names that differ only in case collapse
        // into one entry.
        _roles = roles.ToImmutableHashSet();
    }

    public UserRoles(IImmutableSet<UserRole> roles)
    {
        if (roles == null)
        {
            throw new ArgumentNullException(nameof(roles));
        }

        _roles = roles;
    }

    public int Count => _roles.Count;

    /// <summary>
    /// Keeps exactly the given roles, unlike From, which also adds each role's descendants through
    /// UserRole.GetRoles.
    /// </summary>
    public static UserRoles Create(params UserRole[] roles)
    {
        return new UserRoles(roles);
    }

    public UserRoles Add(params UserRole[] roles)
    {
        var updatedRoles = _roles;

        foreach (var role in roles)
        {
            updatedRoles = updatedRoles.Add(role);
        }

        return new UserRoles(updatedRoles);
    }

    public UserRoles Remove(params UserRole[] roles)
    {
        var updatedRoles = _roles;

        foreach (var role in roles)
        {
            updatedRoles = updatedRoles.Remove(role);
        }

        return new UserRoles(updatedRoles);
    }

    public bool Has(UserRole role)
    {
        return _roles.Any(r => r.IsAllowed(role));
    }

    public IEnumerator<UserRole> GetEnumerator()
    {
        return _roles.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public static UserRoles From(params UserRole[] roles)
    {
        return new UserRoles(UserRole.GetRoles(roles));
    }

    public static UserRoles Parse(string value, string separator = ",")
    {
        Guard.IsNotNull(value);

        // Empty pieces are dropped, so "" and ",," give an empty set; pieces are not trimmed, and
        // a whitespace-only piece makes the UserRole constructor throw.
        var roles = value.Split(separator, StringSplitOptions.RemoveEmptyEntries)
            .Select(role => new UserRole(role));

        return new UserRoles(roles);
    }

    public string ToString(string separator)
    {
        // Sorting with the case-sensitive ordinal comparer makes the output independent of the
        // hash set's order.
        var roles = _roles.Select(i => i.ToString())
            .OrderBy(i => i, StringComparer.Ordinal);

        return string.Join(separator, roles);
    }

    public bool Equals(UserRoles? other) => Equals(this, other);

    public static bool Equals(UserRoles? left, UserRoles? right)
    {
        if (ReferenceEquals(left, right))
        {
            return true;
        }

        if (left is null || right is null)
        {
            return false;
        }

        // Equality ignores order and compares membership with the left set's comparer.
        return left._roles.SetEquals(right._roles);
    }

    public override string ToString()
    {
        return ToString(",");
    }
}
