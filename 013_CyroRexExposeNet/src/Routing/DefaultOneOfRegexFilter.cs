/*
 * Matches a value against a set of allowed items through a regex that the OneOfRegexFilter base
 * holds, with each item turned into text by Serialize. The default serializer uses ToString, so
 * HttpMethod.Get gives "GET" and a Version of 1.1 gives "1.1"; a custom serializer can replace it.
 * Two filters are equal when their Regex pattern strings are equal or both Regex values are null.
 */
namespace CyroRex.Expose.Net.Routing;

public sealed class DefaultOneOfRegexFilter<T> :
    OneOfRegexFilter<T>,
    IEquatable<DefaultOneOfRegexFilter<T>>
{
    private readonly Func<T, string> _serializer;


    /// <summary>
    /// Unlike the IEnumerable overload, whose isCaseSensitive defaults to false, this params-only
    /// overload passes true.
    /// </summary>
    public DefaultOneOfRegexFilter(
        params T[] items)
        : this(items, true, null)
    {
    }

    public DefaultOneOfRegexFilter(
        bool isCaseSensitive,
        params T[] items)
        : this(items, isCaseSensitive, null)
    {
    }

    public DefaultOneOfRegexFilter(
        bool isCaseSensitive,
        Func<T, string> serializer,
        params T[] items)
        : this(items, isCaseSensitive, serializer)
    {
    }

    public DefaultOneOfRegexFilter(
        IEnumerable<T> items,
        bool isCaseSensitive = false,
        Func<T, string>? serializer = null)
        : base(items, isCaseSensitive)
    {
        _serializer = serializer ?? DefaultSerializer;
    }


    protected override string Serialize(T item)
    {
        // A serializer that returns null fails here with InvalidOperationException instead of
        // passing null on.
        return _serializer(item) ?? throw new InvalidOperationException("Serialized value can not be null.");
    }

    private static string DefaultSerializer(T item)
    {
        if (item is null)
        {
            // Null items cannot be turned into text, so they throw ArgumentNullException.
            throw new ArgumentNullException(nameof(item));
        }

        return item.ToString()!;
    }


    public override int GetHashCode()
    {
        var hashCode = new HashCode();
        // Hashes only the pattern text, the same value that Equals compares.
        hashCode.Add(Regex?.ToString(), StringComparer.Ordinal);
        return hashCode.ToHashCode();
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as DefaultOneOfRegexFilter<T>);
    }

    public bool Equals(DefaultOneOfRegexFilter<T>? other)
    {
        return Equals(this, other);
    }

    public static bool Equals(DefaultOneOfRegexFilter<T>? left, DefaultOneOfRegexFilter<T>? right)
    {
        if (ReferenceEquals(left, right) == true)
        {
            return true;
        }

        if (left is null || right is null)
        {
            return false;
        }

        return left.Regex?.ToString() == right.Regex?.ToString();
    }
}
