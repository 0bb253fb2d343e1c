using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Diagnostics;

namespace CyroRex.Diff;

/// <summary>
///     Represents reusable differences between list members.
/// </summary>
/// <typeparam name="TSource">The list type.</typeparam>
/// <typeparam name="TElement">The element type.</typeparam>
/// <typeparam name="TElementKey">The member key type.</typeparam>
/// <typeparam name="TElementDelta">The element delta type.</typeparam>
public abstract class ListDelta<TSource, TElement, TElementKey, TElementDelta> : CollectionDelta<TSource, TElement, TElementKey, TElementDelta> where TSource : class, IReadOnlyList<TElement> where TElementDelta : Delta<TElement>
{
    /// <summary>
    /// Builds one delta per element. It is invoked through CreateDelta, so every element delta in
    /// this list comes from the same factory.
    /// </summary>
    private readonly DeltaFactoryDelegate<TElementDelta, TElement> _elementDeltaFactory;

    /// <summary>
    ///     Initializes a new instance of the <see cref="ListDelta{TSource,TElement,TElementKey,TElementDelta}" /> class.
    /// </summary>
    /// <param name="status">The delta status.</param>
    /// <param name="newValue">The new value.</param>
    /// <param name="originalValue">The original value.</param>
    /// <param name="elementDeltaFactory">The member delta factory.</param>
    /// <param name="keyEqualityComparer">The key comparer.</param>
    /// <param name="elementEqualityComparer">The element comparer.</param>
    /// <exception cref="ArgumentNullException">Delta creator function is null.</exception>
    public ListDelta(DeltaState status, DeltaValue<TSource>? newValue, DeltaValue<TSource>? originalValue, DeltaFactoryDelegate<TElementDelta, TElement> elementDeltaFactory, IEqualityComparer<TElementKey>? keyEqualityComparer = null, IEqualityComparer<TElement>? elementEqualityComparer = null) : base(status, newValue, originalValue, keyEqualityComparer, elementEqualityComparer)
    {
        // The factory is checked before ForAll runs, so a null factory fails here rather than when
        // the first element delta is built.
        Guard.IsNotNull(elementDeltaFactory, nameof(elementDeltaFactory));

        _elementDeltaFactory = elementDeltaFactory;
        // Walks every key at construction time, so element deltas exist as soon as the constructor
        // returns instead of being built lazily on first access.
        ForAll();
    }

    /// <inheritdoc />
    protected sealed override TElementDelta CreateDelta(DeltaState state, DeltaValue<TElement>? newValue, DeltaValue<TElement>? originalValue, IEqualityComparer<DeltaValue<TElement>>? valueEqualityComparer = null)
    {
        // Passes the list's ValueEqualityComparer, not the valueEqualityComparer parameter, so
        // every element delta compares with the comparer the list was built with.
        return this._elementDeltaFactory(state, newValue, originalValue, ValueEqualityComparer);
    }
}

/// <inheritdoc />
/// <typeparam name="TSource">The list type.</typeparam>
/// <typeparam name="TElement">The element type.</typeparam>
/// <typeparam name="TElementDelta">The element delta type.</typeparam>
public class ListDelta<TSource, TElement, TElementDelta> : ListDelta<TSource, TElement, int, TElementDelta> where TSource : class, IReadOnlyList<TElement> where TElementDelta : Delta<TElement>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ListDelta{TSource, TElement, TElementDelta}"/> class.
    /// </summary>
    /// <param name="status">The delta status.</param>
    /// <param name="newValue">The new value.</param>
    /// <param name="originalValue">The original value.</param>
    /// <param name="elementDeltaFactory">The member delta factory.</param>
    /// <param name="equalityComparer">The element comparer.</param>
    public ListDelta(DeltaState status, DeltaValue<TSource>? newValue, DeltaValue<TSource>? originalValue, DeltaFactoryDelegate<TElementDelta, TElement> elementDeltaFactory, IEqualityComparer<TElement>? equalityComparer = null) : base(status, newValue, originalValue, elementDeltaFactory, EqualityComparer<int>.Default, equalityComparer)
    {
        // Runs ForAll again once this level is constructed. Both runs go through the same key map,
        // so keys already filled are returned as they are.
        ForAll();
    }

    /// <inheritdoc />
    protected override IEnumerable<int> GetKeys(TSource source, IEqualityComparer<int> keyComparer)
    {
        // Keys are positions 0 to Count-1. Elements are paired by index, not by identity:
        // inserting one item at the front of [a, b] to give [x, a, b] reports index 0 and 1 as
        // updated and index 2 as created.
        return Enumerable.Range(0, source.Count);
    }

    /// <inheritdoc />
    protected override bool TryGetValue(TSource obj, int key, IEqualityComparer<int> keyComparer, [NotNullWhen(true)] out DeltaValue<TElement>? result)
    {
        // An index past the end of the shorter list yields no value, so that side of the element
        // delta is null, which the status rules turn into Created or Deleted.
        if (obj.TryGetElementAt(key, out var value))
        {
            // A found element is wrapped even when it is null, which keeps "present but null"
            // distinct from "missing index".
            result = new DeltaValue<TElement>(value);
            return true;
        }
            
        result = null;
        return false;
    }
}

/// <summary>
///     Represents reusable differences between list items.
/// </summary>
/// <typeparam name="TSource">The object type.</typeparam>
/// <typeparam name="TElement">The element type.</typeparam>
public class ListDelta<TSource, TElement> : ListDelta<TSource, TElement, Delta<TElement>> where TSource : class, IReadOnlyList<TElement>
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="ListDelta{TSource,TElement}" /> class.
    /// </summary>
    /// <param name="status">The delta status.</param>
    /// <param name="newValue">The new value.</param>
    /// <param name="originalValue">The original value.</param>
    /// <param name="valueEqualityComparer">The comparer.</param>
    public ListDelta(DeltaState status, DeltaValue<TSource>? newValue, DeltaValue<TSource>? originalValue, IEqualityComparer<TElement>? valueEqualityComparer = null) : base(status, newValue, originalValue, ObjectDelta<int, TSource>.CreateDelta, valueEqualityComparer)
    {
    }
}
