/*
 * Represents a named user role as a value type compared case-insensitively by name. A static
 * registry records the known roles and a parent for each in Tree, and it is guarded by locking
 * Entries. The static constructor registers the administrator and client roles, both without a
 * parent. Permission checks walk Tree downwards from a role, so a role allows itself and every
 * role registered beneath it.
 */
using System.ComponentModel;
using System.Text.RegularExpressions;
using CommunityToolkit.Diagnostics;

namespace CyroRex.Expose.Net.Users;

[TypeConverter(typeof(UserRoleTypeConverter))]
public readonly struct UserRole: IEquatable<UserRole>, IComparable, IComparable<UserRole>
{
    /// <summary>
    /// Entries also serves as the lock for Tree, so every read and write of either happens under
    /// that one lock.
    /// </summary>
    private static readonly HashSet<UserRole> Entries = new();
    /// <summary>
    /// A null value marks a role without a parent.
    /// </summary>
    private static readonly IDictionary<UserRole, UserRole?> Tree = new Dictionary<UserRole, UserRole?>();
    private static readonly string NameRegexPattern = @"^[a-zA-Z]{1,32}$";

    public static class Names
    {
        public const string Administrator = "administrator";

        public const string Client = "client";
    }

    public static readonly StringComparer NameComparer = StringComparer.OrdinalIgnoreCase;

    static UserRole()
    {
        Administrator = GetOrAdd("administrator");
        Client = GetOrAdd("client");
    }

    /// <summary>
    /// Only null or blank names are rejected here; the pattern of 1 to 32 letters is checked only
    /// in GetOrAdd, so implicit conversion accepts any non-blank name.
    /// </summary>
    public UserRole(string name)
    {
        Guard.IsNotNullOrWhiteSpace(name);

        Name = name;
    }

    public string Name { get; }

    public bool IsAdministrator => Equals(this, Administrator);

    public static UserRole Administrator { get; }

    public static UserRole Client { get; }

    private static UserRole GetOrAdd(string name, UserRole? parent = null)
    {
        if (!IsValid(name))
        {
            throw new FormatException();
        }

        var role = new UserRole(name);

        lock (Entries)
        {
            Entries.Add(role);
            // The string converts implicitly to a UserRole key; the indexer replaces an existing
            // parent instead of throwing.
            Tree[name] = parent;
        }

        return role;
    }

    public static bool IsValid(string name)
    {
        return Regex.IsMatch(name, NameRegexPattern);
    }

    public override bool Equals(object? obj)
    {
        return obj is UserRole other && Equals(other);
    }

    public bool Equals(string name)
    {
        return NameComparer.Equals(Name, name);
    }

    public bool Equals(UserRole other)
    {
        return Equals(this, other);
    }

    public static bool Equals(UserRole left, UserRole right) => NameComparer.Equals(left.Name, right.Name);

    public override int GetHashCode()
    {
        var hash = new HashCode();
        // Uses the same case-insensitive comparer as Equals, so "Admin" and "admin" hash alike and
        // count as one entry in sets.
        hash.Add(Name, NameComparer);
        return hash.ToHashCode();
    }

    public bool IsAllowed(UserRole requiredRole)
    {
        // Allowed when requiredRole is this role or one of its descendants; since both registered
        // roles have neither a parent nor children, the chain holds only this role.
        var chain = GetChildRoleChain(this);

        return chain.Any(role => role == requiredRole);
    }

    private static IEnumerable<UserRole> GetParentRoleChain(UserRole role)
    {
        lock (Entries)
        {
            UserRole? parent;

            do
            {
                yield return role;

                if (Tree.TryGetValue(role, out parent) && parent != null)
                {
                    role = parent.Value;
                }
            } while (parent != null);
        }
    }

    private static IEnumerable<UserRole> GetChildRoleChain(UserRole role)
    {
        lock (Entries)
        {
            yield return role;

            // Children are the Tree keys whose parent equals this role, each yielded depth-first
            // together with its own descendants.
            var children = Tree.Where(i => i.Value == role).Select(i => i.Key);

            foreach (var child in children)
            {
                foreach (var descendant in GetChildRoleChain(child))
                {
                    yield return descendant;
                }
            }
        }
    }

    public static IEnumerable<UserRole> GetRoles(params UserRole[] roles)
    {
        // Distinct uses the case-insensitive equality, so a role reached from two given roles
        // appears once.
        return roles.SelectMany(GetChildRoleChain).Distinct();
    }

    public static IReadOnlyCollection<UserRole> GetAll()
    {
        lock (Entries)
        {
            // Copying under the lock returns a snapshot that later registrations leave unchanged.
            return Entries.ToList();
        }
    }

    public static implicit operator UserRole(string name) => new(name);

    public static implicit operator string(UserRole name) => name.Name;

    public static bool operator ==(UserRole left, UserRole right) => Equals(left, right);

    public static bool operator !=(UserRole left, UserRole right) => !Equals(left, right);

    public override string ToString() => Name;

    public int CompareTo(object? obj)
    {
        if (obj is UserRole other)
        {
            return CompareTo(other);
        }

        throw new ArgumentException("Object is not a UserRole");
    }

    public int CompareTo(UserRole other)
    {
        return NameComparer.Compare(Name, other.Name);
    }
}
