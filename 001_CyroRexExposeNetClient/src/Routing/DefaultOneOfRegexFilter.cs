/*
 * Provides the one-of filter whose base works from a list of items and exposes a Regex, supplying
 * how each item becomes text. By default that text is ToString. Equality and hashing use the text
 * of the base's Regex, so two filters whose regexes print the same are equal whatever serializers
 * produced them.
 */
using System;
using System.Collections.Generic;

namespace CyroRex.Expose.Net.Client.Routing;

public sealed class DefaultOneOfRegexFilter<T> : OneOfRegexFilter<T>, IEquatable<DefaultOneOfRegexFilter<T>> where T: notnull
{
    private readonly Func<T, string> _serializer;

    /// <summary>
    /// The params constructors default to case-sensitive matching, while the IEnumerable
    /// constructor defaults to case-insensitive matching.
    /// </summary>
    public DefaultOneOfRegexFilter(params T[] items)
        : this(items, isCaseSensitive: true, null)
    {
    }

    public DefaultOneOfRegexFilter(bool isCaseSensitive, params T[] items)
        : this(items, isCaseSensitive, null)
    {
    }

    public DefaultOneOfRegexFilter(bool isCaseSensitive, Func<T, string>? serializer, params T[] items)
        : this(items, isCaseSensitive, serializer)
    {
    }

    public DefaultOneOfRegexFilter(IEnumerable<T> items, bool isCaseSensitive = false, Func<T, string>? serializer = null)
        : base(items, isCaseSensitive)
    {
        _serializer = serializer ?? DefaultSerializer;
    }

    protected override string Serialize(T item)
    {
        // A serializer that returns null causes an InvalidOperationException rather than yielding
        // a null item text.
        return _serializer(item) ?? throw new InvalidOperationException("Serialized value can not be null.");
    }

    private static string DefaultSerializer(T item)
    {
        if (item is null) throw new ArgumentNullException(nameof(item));
        // For HttpMethod.Get this gives 'GET', and for the Version 1.1 that the parser produces it
        // gives '1.1'.
        return item.ToString()!;
    }

    #region IEquatable

    public override int GetHashCode()
    {
        var hashCode = new HashCode();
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
        if (ReferenceEquals(left, right)) return true;
        if (left is null || right is null) return false;

        return left.Regex?.ToString() == right.Regex?.ToString();
    }

    #endregion
}
