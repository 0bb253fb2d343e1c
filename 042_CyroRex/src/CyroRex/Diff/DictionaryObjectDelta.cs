/*
 * Diffs two read-only dictionaries key by key. Keys are taken from each dictionary's Keys
 * collection, and values are fetched through the dictionary's own TryGetValue. The constructor
 * builds all per-key deltas at once through ForAll, so the object is complete when construction
 * returns.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;

namespace CyroRex.Diff;

public abstract class DictionaryObjectDelta<TSource, TKey, TValue, TValueDelta> : DynamicObjectDelta<TSource, TKey, TValue, TValueDelta>
    where TSource : class, IReadOnlyDictionary<TKey, TValue>
    where TValueDelta : Delta<TValue>
{
    internal DictionaryObjectDelta(
        DeltaState status,
        TSource? newValue,
        TSource? originalValue,
        IEqualityComparer<TKey>? keyEqualityComparer = null,
        IEqualityComparer<TValue>? valueEqualityComparer = null)
        : base(status, newValue, originalValue, keyEqualityComparer, valueEqualityComparer)
    {
        // ForAll runs during this constructor, before any derived constructor body. Overrides it
        // reaches, such as CreateDelta and TryGetValue, must therefore not rely on state that a
        // subclass sets in its own constructor.
        ForAll();
    }

    protected sealed override IEnumerable<TKey>? GetKeys(DeltaValue<TSource> obj, IEqualityComparer<TKey> keyComparer)
    {
        var source = obj.Value;
        // A null dictionary gives null keys, which ForAll treats as no keys at all.
        return source?.Keys;
    }

    protected override bool TryGetValue(TSource obj, TKey key, IEqualityComparer<TKey> keyComparer, [NotNullWhen(true)] out DeltaValue<TValue>? result)
    {
        // The lookup goes through the dictionary's own comparer; the keyComparer argument plays no
        // part in it.
        if (obj.TryGetValue(key, out var item))
        {
            result = new DeltaValue<TValue>(item);
            return true;
        }

        result = null;
        return false;
    }
}

public class DictionaryObjectDelta<TSource, TKey, TValue> : DictionaryObjectDelta<TSource, TKey, TValue, Delta<TValue>>
    where TSource : class, IReadOnlyDictionary<TKey, TValue>
{
    public DictionaryObjectDelta(
        DeltaState status,
        TSource? newValue,
        TSource? originalValue,
        IEqualityComparer<TKey>? keyEqualityComparer = null,
        IEqualityComparer<TValue>? valueEqualityComparer = null)
        : base(status, newValue, originalValue, keyEqualityComparer, valueEqualityComparer)
    {
    }

    /// <summary>
    /// The comparer argument is ignored; the state comes from the caller, and the Delta constructor
    /// checks that the values fit it.
    /// </summary>
    protected sealed override Delta<TValue> CreateDelta(
        DeltaState state,
        DeltaValue<TValue>? newValue,
        DeltaValue<TValue>? originalValue,
        IEqualityComparer<DeltaValue<TValue>>? valueEqualityComparer = null)
        => new Delta<TValue>(state, newValue, originalValue);
}
