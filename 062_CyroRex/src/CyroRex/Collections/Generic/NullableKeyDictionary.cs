namespace CyroRex.Collections.Generic;

using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A dictionary that also accepts a null key, kept beside the entries of the inner dictionary.
/// </summary>
public class NullableKeyDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
{
    private readonly Dictionary<TKey, TValue> items;
    private bool hasNullKey;
    private TValue nullKeyValue;

    /// <summary>
    /// A null comparer gives the dictionary's default comparer; it applies only to non-null keys.
    /// </summary>
    public NullableKeyDictionary(IEqualityComparer<TKey> comparer = null)
    {
        items = new Dictionary<TKey, TValue>(comparer);
    }

    /// <summary>
    /// The null key counts as one entry: two inner entries plus a null key give 3.
    /// </summary>
    public int Count => items.Count + (hasNullKey ? 1 : 0);

    public TValue this[TKey key]
    {
        // A missing key, null included, throws KeyNotFoundException; setting the null key again
        // replaces its value.
        get => TryGetValue(key, out var value) ? value : throw new KeyNotFoundException();
        set
        {
            if (key is null)
            {
                hasNullKey = true;
                nullKeyValue = value;
            }
            else
            {
                items[key] = value;
            }
        }
    }

    public bool TryGetValue(TKey key, out TValue value)
    {
        if (key is null)
        {
            value = hasNullKey ? nullKeyValue : default;
            return hasNullKey;
        }

        return items.TryGetValue(key, out value);
    }

    public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
    {
        if (hasNullKey)
        {
            // The null-key entry always comes first, reported with key default(TKey).
            yield return new KeyValuePair<TKey, TValue>(default, nullKeyValue);
        }

        foreach (var item in items)
        {
            yield return item;
        }
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
