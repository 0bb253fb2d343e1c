/*
 * Stores flat metadata entries whose string keys form colon-delimited paths, and layers tree
 * operations over them: scopes, children, removal by prefix and merging. Every member reads or
 * writes the one MetaDictionary held in Data. Scopes from GetScope and the view from
 * AsReadOnlyDictionary therefore see later changes, while ToDictionary returns a copy. Writes go
 * through MetaDictionary, which throws NotSupportedException when the instance was built
 * read-only. Equality and hashing are delegated to MetaDataComparer over the entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace CyroRex.Metadata;

internal class MetaData<TValue> : IReadOnlyMeta<TValue>, IEnumerable<KeyValuePair<string, TValue>>
    where TValue : struct, IMetaValue
{
    private static readonly MetaDataComparer<TValue> ItemsComparer = MetaDataComparer<TValue>.Default;

    /// <summary>
    /// Key comparer for the dictionaries this class builds from collections; the MetaData copy
    /// constructor keeps the source's comparer instead.
    /// </summary>
    public static readonly StringComparer KeyComparer = Constants.DefaultMetaKeyComparer;

    private protected MetaDictionary<TValue> Data { get; }

    /// <summary>
    /// Wraps the given dictionary without copying, so that instance and its read-only flag are used
    /// as they are.
    /// </summary>
    internal MetaData(MetaDictionary<TValue> data)
    {
        Data = data;
    }

    internal MetaData(bool isReadOnly)
    {
        Data = new MetaDictionary<TValue>(isReadOnly, KeyComparer);
    }

    internal MetaData(bool isReadOnly, IEnumerable<KeyValuePair<string, TValue>> collection)
    {
        Data = new MetaDictionary<TValue>(isReadOnly, collection, KeyComparer);
    }

    internal MetaData(bool isReadOnly, IDictionary<string, TValue> collection)
    {
        Data = new MetaDictionary<TValue>(isReadOnly, collection, KeyComparer);
    }

    /// <summary>
    /// Copies the other instance's entries and keeps its key comparer; only the read-only flag
    /// comes from the argument.
    /// </summary>
    internal MetaData(bool isReadOnly, MetaData<TValue> meta)
    {
        if (meta == null)
        {
            throw new ArgumentNullException(nameof(meta));
        }

        Data = new MetaDictionary<TValue>(isReadOnly, meta.Data);
    }

    /// <summary>
    /// Takes a snapshot through ToDictionary, so later changes to the source are not seen here.
    /// </summary>
    internal MetaData(bool isReadOnly, IReadOnlyMeta<TValue> meta)
    {
        if (meta == null)
        {
            throw new ArgumentNullException(nameof(meta));
        }

        IDictionary<string, TValue> collection = meta.ToDictionary();

        Data = new MetaDictionary<TValue>(isReadOnly, collection, Constants.DefaultMetaKeyComparer);
    }

    protected internal bool IsReadOnly => Data.IsReadOnly;

    /// <summary>
    /// A missing key reads as null rather than throwing. Writing null is rejected, so an entry
    /// disappears only through Remove, RemoveScope or Clear.
    /// </summary>
    public virtual TValue? this[string key]
    {
        get
        {
            if (key == null) throw new ArgumentNullException(nameof(key));

            return Data.TryGetValue(key, out TValue value) ? value : null;
        }

        [param: DisallowNull]
        set
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (value == null) throw new ArgumentNullException(nameof(value));

            Data[key] = value.Value;
        }
    }

    public int Count => Data.Count;

    public bool HasKey(string key)
    {
        return Data.ContainsKey(key);
    }

    /// <summary>
    /// True when the prefix is itself a key or any key starts with the prefix plus the delimiter,
    /// e.g. prefix "a" matches "a" and "a:b" but not "ab".
    /// </summary>
    public bool HasScope(string prefix)
    {
        return Data.Keys.Any(i => KeyComparer.Equals(i, prefix) 
            || i.StartsWith(prefix + MetaPath.KeyDelimiter, StringComparison.Ordinal));
    }

    public ICollection<string> GetKeys()
    {
        return Data.Keys;
    }

    public ICollection<TValue> GetValues()
    {
        return Data.Values;
    }

    /// <summary>
    /// Returns a view that resolves paths against this instance on each access; the key need not
    /// exist yet.
    /// </summary>
    public MetaDataScope<TValue> GetScope(string key)
    {
        return new(this, key);
    }

    /// <summary>
    /// Writes each entry of value under key joined to the entry's key, e.g. key "x" and entry "y"
    /// give "x:y". Entries already under the prefix that value lacks are kept. A null value removes
    /// the whole scope instead.
    /// </summary>
    public void SetScope(string key, IReadOnlyMeta<TValue>? value)
    {
        if (value == null)
        {
            RemoveScope(key);

            return;
        }

        IEnumerable<KeyValuePair<string, TValue>> metaData = value is MetaData<TValue> metaOfTValue
            ? metaOfTValue.Data
            : value.GetData();

        foreach (KeyValuePair<string, TValue> kv in metaData)
        {
            string newKey = MetaPath.Combine(key, kv.Key);

            Data[newKey] = kv.Value;
        }
    }

    public void RemoveScope(string key)
    {
        // The matching keys are copied to an array first, because removing entries while
        // enumerating the live key collection would invalidate the enumerator.
        var filteredKeys = Data.Keys.Where(k => KeyComparer.Equals(k, key)
            || k.StartsWith(key + MetaPath.KeyDelimiter, StringComparison.Ordinal)).ToArray();

        foreach (string k in filteredKeys)
        {
            Data.Remove(k);
        }
    }

    public bool Remove(string key)
    {
        return Data.Remove(key);
    }

    public void Clear()
    {
        Data.Clear();
    }

    public IEnumerable<MetaDataScope<TValue>> GetChildren()
    {
        return GetChildren(null);
    }

    /// <summary>
    /// Yields one scope per distinct first segment below path, where null means the top level. Keys
    /// "a:b" and "a:c" both give segment "a", so Distinct leaves a single scope "a".
    /// </summary>
    internal IEnumerable<MetaDataScope<TValue>> GetChildren(string? path)
    {
        return from key in GetChildKeys(path).Distinct()
               select GetScope(path == null ? key : MetaPath.Combine(path, key));
    }

    private IEnumerable<string> GetChildKeys(string? parentPath)
    {
        // At the top level the prefix is empty, so every key matches.
        string prefix = parentPath == null ? string.Empty : parentPath + MetaPath.KeyDelimiter;

        return from kv in Data
               where kv.Key.StartsWith(prefix, StringComparison.Ordinal)
               select Segment(kv.Key, prefix.Length);
    }

    /// <summary>
    /// Returns the part of key after the prefix, up to the next delimiter. For key "a:b:c" with
    /// prefix "a:" (length 2), the delimiter is found at 3 and the result is "b"; key "a:b" has no
    /// delimiter after 2 and also gives "b".
    /// </summary>
    private static string Segment(string key, int prefixLength)
    {
        int indexOf = key.IndexOf(MetaPath.KeyDelimiter, prefixLength, StringComparison.Ordinal);

        return indexOf < 0 ? key[prefixLength..] : key.Substring(prefixLength, indexOf - prefixLength);
    }

    public override int GetHashCode()
    {
        return ItemsComparer.GetHashCode(Data);
    }

    public sealed override bool Equals(object? obj)
    {
        return obj is MetaData<TValue> meta && Equals(meta);
    }

    public bool Equals(MetaData<TValue>? meta)
    {
        return ItemsComparer.Equals(Data, meta?.Data);
    }

    /// <summary>
    /// Two nulls or the same reference count as equal; a single null does not.
    /// </summary>
    public static bool Equals(MetaData<TValue>? first, MetaData<TValue>? second)
    {
        if (ReferenceEquals(first, second))
        {
            return true;
        }

        if (first == null || second == null)
        {
            return false;
        }

        return ItemsComparer.Equals(first.Data, second.Data);
    }

    /// <summary>
    /// Entries of meta overwrite equal keys here. Iterating a ToDictionary copy lets meta be this
    /// same instance without changing the collection being enumerated.
    /// </summary>
    public void MergeWith(MetaData<TValue>? meta)
    {
        if (meta == null)
        {
            return;
        }

        foreach (KeyValuePair<string, TValue> kv in meta.ToDictionary())
        {
            Data[kv.Key] = kv.Value;
        }
    }

    /// <summary>
    /// Returns null when MergeData finds no non-null input.
    /// </summary>
    public static MetaData<TValue>? Merge(bool isReadOnly, params IReadOnlyMeta<TValue>?[] list)
    {
        IDictionary<string, TValue>? data = MergeData(list);

        return data == null ? null : new MetaData<TValue>(isReadOnly, data);
    }

    public static IDictionary<string, TValue>? MergeData(params IReadOnlyMeta<TValue>?[] list)
    {
        return MergeData(list.AsEnumerable());
    }

    /// <summary>
    /// The list is materialized once because it is both checked and enumerated. An empty list, or
    /// one holding only nulls, gives null. Otherwise later items win, e.g. {a:1} then {a:2} gives a
    /// = 2.
    /// </summary>
    public static IDictionary<string, TValue>? MergeData(IEnumerable<IReadOnlyMeta<TValue>?> list)
    {
        if (list == null)
        {
            throw new ArgumentNullException(nameof(list));
        }

        var enumeratedList = list.ToList();

        if (enumeratedList.All(i => i == null))
        {
            return default;
        }

        var dictionary = new Dictionary<string, TValue>();

        foreach (IReadOnlyMeta<TValue>? item in enumeratedList)
        {
            if (item != null)
            {
                foreach (KeyValuePair<string, TValue> kv in item.ToDictionary())
                {
                    dictionary[kv.Key] = kv.Value;
                }
            }
        }

        return dictionary;
    }

    /// <summary>
    /// When either side is null, or both are the same object, an input instance is returned
    /// unchanged. isReadOnly therefore applies only when a new merged instance is built.
    /// </summary>
    public static MetaData<TValue>? MergeOrDefault(bool isReadOnly, MetaData<TValue>? first, MetaData<TValue>? second)
    {
        if (ReferenceEquals(first, second))
        {
            return first;
        }

        if (first == null)
        {
            return second;
        }

        if (second == null)
        {
            return first;
        }

        return Merge(isReadOnly, first, second);
    }

    /// <summary>
    /// Returns a new copy that uses KeyComparer and is detached from later changes.
    /// </summary>
    public Dictionary<string, TValue> ToDictionary()
    {
        return new(Data, KeyComparer);
    }

    /// <summary>
    /// Returns a live read-only view over Data without copying it.
    /// </summary>
    public IReadOnlyDictionary<string, TValue> AsReadOnlyDictionary()
    {
        return new MetaDictionaryAsReadOnlyDictionary<TValue>(Data);
    }

    public IEnumerator<KeyValuePair<string, TValue>> GetEnumerator()
    {
        return Data.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    IDictionary<string, TValue> IReadOnlyMeta<TValue>.ToDictionary()
    {
        return ToDictionary();
    }

    IReadOnlyMetaScope<TValue> IReadOnlyMeta<TValue>.GetScope(string key)
    {
        return GetScope(key);
    }

    IEnumerable<IReadOnlyMetaScope<TValue>> IReadOnlyMeta<TValue>.GetChildren()
    {
        return GetChildren();
    }
}
