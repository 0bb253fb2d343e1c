/*
 * Exposes a MetaDictionary through IReadOnlyDictionary without copying it. Each member reads the
 * wrapped dictionary at call time, so later changes show through, and no member writes.
 */
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Metadata;

internal sealed class MetaDictionaryAsReadOnlyDictionary<TValue>
    : IReadOnlyDictionary<string, TValue>
    where TValue : struct, IMetaValue
{
    private readonly MetaDictionary<TValue> dict;

    internal MetaDictionaryAsReadOnlyDictionary(MetaDictionary<TValue> dict)
    {
        this.dict = dict;
    }

    public int Count => dict.Count;

    public IEnumerable<string> Keys => dict.Keys;

    public IEnumerable<TValue> Values => dict.Values;

    public TValue this[string key] => dict[key];

    public bool ContainsKey(string key)
    {
        return dict.ContainsKey(key);
    }

    public bool TryGetValue(string key, out TValue value)
    {
        return dict.TryGetValue(key, out value);
    }

    /// <summary>
    /// Projects each pair lazily through LINQ, reading the dictionary's current entries afresh on
    /// each call.
    /// </summary>
    public IEnumerator<KeyValuePair<string, TValue>> GetEnumerator()
    {
        return dict.Select(pair => new KeyValuePair<string, TValue>(pair.Key, pair.Value)).GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
