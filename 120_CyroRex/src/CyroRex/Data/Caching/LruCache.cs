using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace CyroRex.Data.Caching;

/// <summary>
/// A cache of at most <c>maxSize</c> entries that evicts the least recently used entry when full;
/// setting or reading an entry makes it the most recently used. Not thread-safe.
/// </summary>
public sealed class LruCache<TKey, T>
{
    private readonly int maxSize;
    private readonly Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, T>>> entries;
    private readonly LinkedList<KeyValuePair<TKey, T>> usage = new();

    public LruCache(int maxSize)
    {
        if (maxSize < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(maxSize), "The size cannot be negative.");
        }

        this.maxSize = maxSize;
        entries = new Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, T>>>();
    }

    public int Count => entries.Count;

    public void Set(TKey key, T value)
    {
        if (entries.TryGetValue(key, out var node))
        {
            usage.Remove(node);
        }
        else if (entries.Count >= maxSize)
        {
            if (maxSize == 0)
            {
                return;
            }

            var leastRecentlyUsed = usage.Last!;
            usage.RemoveLast();
            entries.Remove(leastRecentlyUsed.Value.Key);
        }

        entries[key] = usage.AddFirst(new KeyValuePair<TKey, T>(key, value));
    }

    public bool TryGet(TKey key, [MaybeNullWhen(false)] out T value)
    {
        if (entries.TryGetValue(key, out var node))
        {
            usage.Remove(node);
            usage.AddFirst(node);
            value = node.Value.Value;
            return true;
        }

        value = default;
        return false;
    }

    public bool TryRemove(TKey key, [MaybeNullWhen(false)] out T value)
    {
        if (entries.Remove(key, out var node))
        {
            usage.Remove(node);
            value = node.Value.Value;
            return true;
        }

        value = default;
        return false;
    }

    /// <summary>
    /// A copy of the entries, most recently used first; the cache may be changed while it is read.
    /// </summary>
    public IReadOnlyList<KeyValuePair<TKey, T>> GetAllEntries() => usage.ToList();

    public void Clear()
    {
        entries.Clear();
        usage.Clear();
    }
}
