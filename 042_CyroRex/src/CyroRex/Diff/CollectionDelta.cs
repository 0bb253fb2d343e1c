/*
 * Adapts the key-based diffing of DynamicObjectDelta to enumerable sources, in three generic
 * layers. The widest layer maps a wrapper around a null collection to null keys and otherwise asks
 * subclasses for the keys of the source. The middle layer makes each element its own key, so
 * lookups scan the source. The narrowest layer fixes the per-element delta to a plain
 * Delta<TElement>.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Diff;

public abstract class CollectionDelta<TSource, TElement, TElementKey, TElementDelta>
    : DynamicObjectDelta<TSource, TElementKey, TElement, TElementDelta>
    where TSource : class, IEnumerable<TElement>
    where TElementDelta : Delta<TElement>
{
    public CollectionDelta(
        DeltaState status,
        DeltaValue<TSource> newValue,
        DeltaValue<TSource> originalValue,
        IEqualityComparer<TElementKey>? keyEqualityComparer = null,
        IEqualityComparer<TElement>? valueEqualityComparer = null)
        : base(status, newValue, originalValue, keyEqualityComparer, valueEqualityComparer)
    {
    }

    protected sealed override IEnumerable<TElementKey>? GetKeys(DeltaValue<TSource> obj, IEqualityComparer<TElementKey> keyComparer)
    {
        // A null collection yields null keys, which ForAll treats as an empty key set, so the
        // abstract overload below only ever receives a non-null source.
        if (obj.Value is null) return null;
        return GetKeys(obj.Value, keyComparer);
    }

    protected abstract IEnumerable<TElementKey> GetKeys(TSource source, IEqualityComparer<TElementKey> keyComparer);
}

public abstract class CollectionDelta<TSource, TElement, TElementDelta> : CollectionDelta<TSource, TElement, TElement, TElementDelta>
    where TSource : class, IEnumerable<TElement>
    where TElementDelta : Delta<TElement>
{
    protected CollectionDelta(DeltaState status, DeltaValue<TSource> newValue, DeltaValue<TSource> originalValue, IEqualityComparer<TElement>? equalityComparer = null)
        : base(status, newValue, originalValue, equalityComparer, equalityComparer)
    {
    }

    /// <summary>
    /// The source itself is the key sequence; duplicate elements pass through here and are
    /// collapsed by the Distinct in ForAll.
    /// </summary>
    protected sealed override IEnumerable<TElement> GetKeys(TSource source, IEqualityComparer<TElement> keyComparer) => source;

    /// <summary>
    /// Each lookup is a linear scan, so it costs O(n), and with duplicates the first equal element
    /// wins: for key 2 in {1, 2, 2} the element at index 1 is returned. Matching uses the
    /// KeyComparer property, built from the constructor's comparer, not the keyComparer argument.
    /// </summary>
    protected override bool TryGetValue(TSource obj, TElement key, IEqualityComparer<TElement> keyComparer, [NotNullWhen(true)] out DeltaValue<TElement>? result)
    {
        foreach (var element in obj)
        {
            if (KeyComparer.Equals(element, key))
            {
                result = new DeltaValue<TElement>(element);
                return true;
            }
        }

        result = null;
        return false;
    }
}

public abstract class CollectionDelta<TSource, TElement> : CollectionDelta<TSource, TElement, Delta<TElement>>
    where TSource : class, IEnumerable<TElement>
{
    protected CollectionDelta(DeltaState status, DeltaValue<TSource> newValue, DeltaValue<TSource> originalValue, IEqualityComparer<TElement>? equalityComparer = null)
        : base(status, newValue, originalValue, equalityComparer)
    {
    }

    protected override Delta<TElement> CreateDelta(DeltaState state, DeltaValue<TElement>? newValue, DeltaValue<TElement>? originalValue, IEqualityComparer<DeltaValue<TElement>>? valueEqualityComparer = null)
    {
        // The comparer is not used; the Delta constructor checks only that the values fit the
        // given state, for example that a Created state has a null original value.
        return new Delta<TElement>(state, newValue, originalValue);
    }
}
