/*
 * Immutable set of subdomain names with value equality. Instances never change: Add and Remove
 * fold the arguments into a new immutable set and wrap it. Parse builds a set from a separated
 * string. ToString writes the names sorted, so equal sets print the same text.
 */
using System.Collections.Immutable;
using System.Collections;
using CommunityToolkit.Diagnostics;

namespace CyroRex.Expose.Net.Subdomains;

public sealed class SubdomainNames : IReadOnlyCollection<SubdomainName>, IEquatable<SubdomainNames>
{
    public static readonly SubdomainNames None = new(Array.Empty<SubdomainName>());

    private readonly IImmutableSet<SubdomainName> _items;

    public SubdomainNames(IEnumerable<SubdomainName> items)
    {
        if (items is null)
        {
            throw new ArgumentNullException(nameof(items));
        }

        // Duplicate names collapse here, so passing "api" twice gives a Count of 1.
        _items = items.ToImmutableHashSet();
    }

    public SubdomainNames(IImmutableSet<SubdomainName> items)
    {
        if (items is null)
        {
            throw new ArgumentNullException(nameof(items));
        }

        // The set is kept as given, including its comparer, which SetEquals in Equals then uses
        // for this instance.
        _items = items;
    }

    public int Count => _items.Count;

    public static SubdomainNames Create(params SubdomainName[] items)
        => new(items);

    public SubdomainNames Add(params SubdomainName[] items)
    {
        IImmutableSet<SubdomainName> set = _items;
        foreach (SubdomainName item in items)
        {
            set = set.Add(item);
        }

        return new SubdomainNames(set);
    }

    public SubdomainNames Remove(params SubdomainName[] items)
    {
        IImmutableSet<SubdomainName> set = _items;
        foreach (SubdomainName item in items)
        {
            set = set.Remove(item);
        }

        return new SubdomainNames(set);
    }

    public IEnumerator<SubdomainName> GetEnumerator()
        => _items.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public static SubdomainNames From(params SubdomainName[] items) => new(items);

    public static SubdomainNames Parse(string value, string separator = ",")
    {
        Guard.IsNotNull(value);
        // Empty pieces are dropped, but none are trimmed. "api,,web" gives two names, while "api,
        // web" throws FormatException for " web".
        return new SubdomainNames(
            value.Split(separator, StringSplitOptions.RemoveEmptyEntries)
                 .Select(role => new SubdomainName(role))
        );
    }

    public string ToString(string separator)
        => string.Join(separator, _items.OrderBy(i => i.Value, SubdomainName.Comparer));

    public bool Equals(SubdomainNames? other) => Equals(this, other);

    public static bool Equals(SubdomainNames? left, SubdomainNames? right)
    {
        if (ReferenceEquals(left, right))
        {
            return true;
        }

        if (left == null || right == null)
        {
            return false;
        }

        // The comparison ignores order: {api, web} equals {web, api}.
        return left._items.SetEquals(right._items);
    }

    public override string ToString() => ToString(",");
}
