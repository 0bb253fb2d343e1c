/*
 * Wraps a Dictionary with a read-only flag that is fixed at construction. Reads always pass
 * through. Every mutating member calls EnsureWritable first, so on a read-only instance Add,
 * Remove, Clear and the indexer setter throw NotSupportedException and leave the entries
 * unchanged. Copy constructors copy the entries and keep the source's key comparer.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CyroRex.Metadata;

internal class MetaDictionary<TValue>
    : IMetaDictionary<TValue>
    where TValue : struct, IMetaValue
{
    /// <summary>
    /// Holds all entries; its comparer decides key equality for every lookup.
    /// </summary>
    private readonly Dictionary<string, TValue> items;

    public MetaDictionary(bool isReadOnly, IEqualityComparer<string> comparer)
    {
        items = new Dictionary<string, TValue>(comparer);

        IsReadOnly = isReadOnly;
    }

    /// <summary>
    /// Duplicate keys in collection, as judged by comparer, make the Dictionary constructor throw
    /// ArgumentException.
    /// </summary>
    public MetaDictionary(bool isReadOnly, IEnumerable<KeyValuePair<string, TValue>> collection,
        IEqualityComparer<string> comparer)
    {
        items = new Dictionary<string, TValue>(collection, comparer);

        IsReadOnly = isReadOnly;
    }

    public MetaDictionary(bool isReadOnly, IDictionary<string, TValue> collection,
        IEqualityComparer<string> comparer)
    {
        items = new Dictionary<string, TValue>(collection, comparer);

        IsReadOnly = isReadOnly;
    }

    /// <summary>
    /// Copies the entries, the comparer and the read-only flag, so the copy is independent but
    /// equally writable or not.
    /// </summary>
    public MetaDictionary(MetaDictionary<TValue> collection)
    {
        if (collection == null)
        {
            throw new ArgumentNullException(nameof(collection));
        }

        items = new Dictionary<string, TValue>(collection, collection.KeyComparer);

        IsReadOnly = collection.IsReadOnly;
    }

    /// <summary>
    /// Makes the same copy, but the caller chooses the flag, so a read-only source can yield a
    /// writable copy.
    /// </summary>
    public MetaDictionary(bool isReadOnly, MetaDictionary<TValue> collection)
    {
        if (collection == null)
        {
            throw new ArgumentNullException(nameof(collection));
        }

        items = new Dictionary<string, TValue>(collection, collection.KeyComparer);

        IsReadOnly = isReadOnly;
    }

    public bool IsReadOnly { get; }

    public IEqualityComparer<string> KeyComparer => items.Comparer;

    /// <summary>
    /// Unlike the MetaData indexer, a missing key throws KeyNotFoundException here.
    /// </summary>
    public TValue this[string key]
    {
        get => items[key];
        set
        {
            EnsureWritable();

            items[key] = value;
        }
    }

    /// <summary>
    /// Returns the live collections of the inner dictionary; Dictionary's key and value collections
    /// reject mutation with NotSupportedException regardless of IsReadOnly.
    /// </summary>
    public ICollection<string> Keys => items.Keys;

    public ICollection<TValue> Values => items.Values;

    public int Count => items.Count;

    IEnumerable<string> IReadOnlyDictionary<string, TValue>.Keys => Keys;

    IEnumerable<TValue> IReadOnlyDictionary<string, TValue>.Values => Values;

    /// <summary>
    /// Matches only when the key exists and its value is equal under the default equality comparer
    /// of TValue.
    /// </summary>
    public bool Contains(KeyValuePair<string, TValue> item)
    {
        return ((ICollection<KeyValuePair<string, TValue>>)items).Contains(item);
    }

    public bool ContainsKey(string key)
    {
        return items.ContainsKey(key);
    }

    public void CopyTo(KeyValuePair<string, TValue>[] array, int arrayIndex)
    {
        ((ICollection<KeyValuePair<string, TValue>>)items).CopyTo(array, arrayIndex);
    }

    public bool TryGetValue(string key, out TValue value)
    {
        return items.TryGetValue(key, out value);
    }

    public void Add(string key, TValue value)
    {
        EnsureWritable();

        items.Add(key, value);
    }

    public void Add(KeyValuePair<string, TValue> item)
    {
        EnsureWritable();

        ((ICollection<KeyValuePair<string, TValue>>)items).Add(item);
    }

    public bool Remove(string key)
    {
        EnsureWritable();

        return items.Remove(key);
    }

    /// <summary>
    /// Removes the entry only when both key and value match; otherwise returns false.
    /// </summary>
    public bool Remove(KeyValuePair<string, TValue> item)
    {
        EnsureWritable();

        return ((ICollection<KeyValuePair<string, TValue>>)items).Remove(item);
    }

    public void Clear()
    {
        EnsureWritable();

        items.Clear();
    }

    public IEnumerator<KeyValuePair<string, TValue>> GetEnumerator()
    {
        return items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return items.GetEnumerator();
    }

    /// <summary>
    /// Single gate for all writes, checked before the inner dictionary is touched.
    /// </summary>
    private void EnsureWritable()
    {
        if (IsReadOnly) throw new NotSupportedException("Collection is read-only.");
    }
}
