/*
 * Builds per-key deltas between a new and an original object of type T. ForAll takes the union of
 * both objects' keys, counts each key once under KeyComparer, and hands each key to For together
 * with GetValue and CreateDelta. The generic-value layer wraps the value comparer in
 * DeltaValueEqualityComparer<TValue> and converts untyped DeltaValue arguments to typed ones
 * before calling the typed abstract members. The string-keyed layer fixes the key comparison to
 * ordinal and exposes For overloads whose getter or factory default to GetValue and CreateDelta.
 */
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Diff;

public abstract class DynamicObjectDelta<T, TKey, TValueDelta> : ObjectDelta<TKey, T>
    where T : class
    where TValueDelta : Delta
{
    protected internal DynamicObjectDelta(
        DeltaState status,
        DeltaValue<T>? newValue,
        DeltaValue<T>? originalValue,
        IEqualityComparer<TKey>? keyEqualityComparer = null,
        IEqualityComparer<DeltaValue?>? deltaValueEqualityComparer = null)
        : base(status, newValue, originalValue, keyEqualityComparer)
    {
        // When no comparer is given, values are compared by recorded type and that type's default
        // equality.
        DeltaValueEqualityComparer = deltaValueEqualityComparer ?? CyroRex.Diff.DeltaValueEqualityComparer.Instance;
        KeyComparer = keyEqualityComparer ?? EqualityComparer<TKey>.Default;
    }

    private protected IEqualityComparer<DeltaValue?> DeltaValueEqualityComparer { get; }
    private protected IEqualityComparer<TKey> KeyComparer { get; }

    protected void ForAll()
    {
        // A missing side is replaced by a wrapper holding default, so GetKeys always receives a
        // non-null argument; overrides return null keys for such a wrapper.
        var newValue = GetNewValue() ?? new DeltaValue<T>(default);
        var originalValue = GetOriginalValue() ?? new DeltaValue<T>(default);

        var keys = Enumerable.Empty<TKey>();
        keys = keys.Concat(GetKeys(newValue, KeyComparer) ?? Enumerable.Empty<TKey>());
        keys = keys.Concat(GetKeys(originalValue, KeyComparer) ?? Enumerable.Empty<TKey>());

        // Distinct is lazy and keeps first occurrences, so new-side keys come first. Example: new
        // keys {a, b} and original keys {b, c} give a, b, c, each processed once.
        var processed = keys.Distinct(KeyComparer);

        foreach (var key in processed)
        {
            // Every key goes through the same getter, factory and comparer; the value comparer is
            // the instance chosen in the constructor.
            For(key, GetValue, CreateDelta, DeltaValueEqualityComparer);
        }
    }

    /// <summary>
    /// Creates an instance of <see cref="Delta"/> object that represents changes of a type object.
    /// </summary>
    /// <param name="state">Delta state.</param>
    /// <param name="newValue">Value delta of an object at the moment or later.</param>
    /// <param name="originalValue">Value delta of an object that has changed to produce <paramref name="newValue"/>.</param>
    /// <param name="valueEqualityComparer">When not null may be used to set up a equality comparer for generating <see cref="Delta{T}"/>.</param>
    /// <returns>Instance of <see cref="Delta"/> that consists of delta values <paramref name="newValue"/> and <paramref name="originalValue"/>.</returns>
    protected abstract TValueDelta CreateDelta(
        DeltaState state,
        DeltaValue? newValue,
        DeltaValue? originalValue,
        IEqualityComparer<DeltaValue?>? valueEqualityComparer = null);

    protected abstract IEnumerable<TKey>? GetKeys(DeltaValue<T> obj, IEqualityComparer<TKey> keyComparer);

    /// <summary>
    /// A key that TryGetValue cannot find is reported as null rather than as an exception.
    /// </summary>
    protected virtual DeltaValue? GetValue(T obj, TKey key)
    {
        if (TryGetValue(obj, key, KeyComparer, out var value))
        {
            return value;
        }

        return null;
    }

    protected abstract bool TryGetValue(T obj, TKey key, IEqualityComparer<TKey> keyComparer, [NotNullWhen(true)] out DeltaValue? result);
}

public abstract class DynamicObjectDelta<T, TKey, TValue, TValueDelta> : DynamicObjectDelta<T, TKey, TValueDelta>
    where T : class
    where TValueDelta : Delta<TValue>
{
    protected DynamicObjectDelta(
        DeltaState status,
        DeltaValue<T>? newValue,
        DeltaValue<T>? originalValue,
        IEqualityComparer<TKey>? keyEqualityComparer = null,
        IEqualityComparer<TValue>? valueEqualityComparer = null)
        : base(status, newValue, originalValue, keyEqualityComparer, new DeltaValueEqualityComparer<TValue>(valueEqualityComparer))
    {
        // The cast always succeeds, because the constructor call above passes a
        // DeltaValueEqualityComparer<TValue>; this recovers its inner comparer, which defaults to
        // EqualityComparer<TValue>.Default.
        ValueEqualityComparer = ((DeltaValueEqualityComparer<TValue>)DeltaValueEqualityComparer).InnerComparer;
    }

    private protected IEqualityComparer<TValue> ValueEqualityComparer { get; }

    /// <summary>
    /// ToDeltaValue reuses a value that is already a DeltaValue&lt;TValue&gt; and otherwise casts
    /// its payload. The comparer coming from ForAll implements the typed interface; any other
    /// comparer passed here throws InvalidCastException at the cast.
    /// </summary>
    protected sealed override TValueDelta CreateDelta(
        DeltaState state,
        DeltaValue? newValue,
        DeltaValue? originalValue,
        IEqualityComparer<DeltaValue?>? valueEqualityComparer = null)
        => CreateDelta(state, newValue?.ToDeltaValue<TValue>(), originalValue?.ToDeltaValue<TValue>(), (IEqualityComparer<DeltaValue<TValue>?>?)valueEqualityComparer);

    protected abstract TValueDelta CreateDelta(
        DeltaState state,
        DeltaValue<TValue>? newValue,
        DeltaValue<TValue>? originalValue,
        IEqualityComparer<DeltaValue<TValue>?>? valueEqualityComparer = null);

    /// <summary>
    /// This sealed override bridges the untyped lookup that GetValue uses to the typed lookup that
    /// subclasses implement.
    /// </summary>
    protected sealed override bool TryGetValue(T obj, TKey key, IEqualityComparer<TKey> keyComparer, [NotNullWhen(true)] out DeltaValue? result)
    {
        if (TryGetValue(obj, key, keyComparer, out DeltaValue<TValue>? value))
        {
            result = value;
            return true;
        }

        result = null;
        return false;
    }
    protected abstract bool TryGetValue(T obj, TKey key, IEqualityComparer<TKey> keyComparer, [NotNullWhen(true)] out DeltaValue<TValue>? result);
}

public abstract class DynamicObjectDelta<T, TValueDelta> : DynamicObjectDelta<T, string, TValueDelta>
    where T : class
    where TValueDelta : Delta
{
    /// <summary>
    /// Ordinal comparison makes property keys case-sensitive and culture-independent.
    /// </summary>
    protected DynamicObjectDelta(DeltaState status, DeltaValue<T>? newValue, DeltaValue<T>? originalValue) :
        base(status, newValue, originalValue, StringComparer.Ordinal)
    {
    }

    /// <summary>
    /// Both the value getter and the delta factory default to this object's own GetValue and
    /// CreateDelta.
    /// </summary>
    protected Delta For(string propertyName, IEqualityComparer<DeltaValue?>? equalityComparer = null)
        => For(propertyName, GetValue, CreateDelta, equalityComparer);

    protected Delta For(string propertyName, Func<T, string, DeltaValue?> propertyValueGetter, IEqualityComparer<DeltaValue?>? equalityComparer = null)
        => For(propertyName, propertyValueGetter, CreateDelta, equalityComparer);

    protected Delta For(string propertyName, DeltaFactoryDelegate? deltaFactory = null, IEqualityComparer<DeltaValue?>? equalityComparer = null)
        => For(propertyName, GetValue, deltaFactory, equalityComparer);
}
