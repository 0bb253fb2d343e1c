/*
 * Models sort direction as a string-backed value compared case-insensitively, with a shared
 * registry of known instances. Ascending and Descending register themselves through GetOrAdd.
 * TryParse and GetValues read that registry under a lock, so only registered values parse.
 */
using CommunityToolkit.Diagnostics;

namespace CyroRex.Expose.Net.Querying;


public readonly struct SortDirection : IEquatable<SortDirection>
{
    private static readonly StringComparer ValueEqualityComparer = StringComparer.OrdinalIgnoreCase;
    /// <summary>
    /// Registry of known directions. Because the set uses this struct's equality, values differing
    /// only in case share one entry.
    /// </summary>
    private static readonly HashSet<SortDirection> Values = new HashSet<SortDirection>();


    private SortDirection(string value)
    {
        Guard.IsNotNullOrWhiteSpace(value);

        Value = value;
    }


    public string Value { get; }


    /// <summary>
    /// Returns the newly built instance; if an equal entry already exists, HashSet.Add keeps the
    /// existing entry instead.
    /// </summary>
    private static SortDirection GetOrAdd(string value)
    {
        SortDirection instance = new SortDirection(value);

        lock (Values)
            Values.Add(instance);

        return instance;
    }

    public static bool TryParse(string value, out SortDirection result)
    {
        lock (Values)
        {
            SortDirection? found = Find(value);

            if (found.HasValue)
            {
                result = found.Value;
                return true;
            }

            result = default;
            return false;
        }
    }

    /// <summary>
    /// Linear scan with the case-insensitive comparer, so 'DESC' finds Descending. Monitor locks
    /// are re-entrant, so this nested lock inside TryParse does not block.
    /// </summary>
    private static SortDirection? Find(string value)
    {
        lock (Values)
        {
            foreach (var instance in Values)
            {
                // Case-insensitive, matching equality: "asc" and "ASC" both parse.
                if (ValueEqualityComparer.Equals(value, instance.Value))
                    return instance;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns a list copied under the lock, so callers can enumerate it while other threads
    /// register values.
    /// </summary>
    public static IEnumerable<SortDirection> GetValues()
    {
        lock (Values)
            return Values.ToList();
    }


    /// <summary>
    /// Hashes with the same comparer as Equals, so 'asc' and 'ASC' hash alike and the Values set
    /// stays consistent.
    /// </summary>
    public override int GetHashCode()
    {
        HashCode hash = new HashCode();

        hash.Add(Value, ValueEqualityComparer);

        return hash.ToHashCode();
    }

    public override bool Equals(object? obj) => obj is SortDirection orderDirection && Equals(orderDirection);

    public bool Equals(SortDirection other) => Equals(this, other);

    public static bool Equals(SortDirection left, SortDirection right) => ValueEqualityComparer.Equals(left.Value, right.Value);

    public static bool operator ==(SortDirection left, SortDirection right) => Equals(left, right);

    public static bool operator !=(SortDirection left, SortDirection right) => !Equals(left, right);

    public static implicit operator string(SortDirection direction) => direction.Value;

    public override string ToString() => Value;


    /// <summary>
    /// Static initializers run in textual order, so Values must stay declared above these two
    /// properties or GetOrAdd would add to a null set.
    /// </summary>
    public static SortDirection Ascending { get; } = GetOrAdd("asc");

    public static SortDirection Descending { get; } = GetOrAdd("desc");
}
