using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Diagnostics;

namespace CyroRex.Diff;

/// <summary>
/// Represents a set of changes made in <see cref="NewValue"/>.
/// </summary>
[DebuggerDisplay("{_status}")]
public class Delta
{
    /// <summary>
    /// Set only in the constructor, so the status and values never change after creation.
    /// </summary>
    private readonly DeltaState _status;
    private readonly DeltaValue? _newValue; // Current value
    private readonly DeltaValue? _originalValue; // Old value at the moment of creation of newValue

    /// <summary>
    /// Creates a new instance with specific <see cref="NewValue"/> and <see cref="OldValue"/> delta values.
    /// </summary>
    /// <param name="newValue">Delta value of an object at the moment (or a newer one).</param>
    /// <param name="originalValue">Delta value of an object that was changed to produce <paramref name="newValue"/>.</param>
    /// <param name="deltaValueEqualityComparer">
    /// Delta value equality comparer.
    /// The equality comparer is responsible for determining if a value was updated when both <paramref name="newValue"/> and <paramref name="originalValue"/> are not null.
    /// </param>
    /// <exception cref="ArgumentException" />
    protected internal Delta(DeltaValue? newValue, DeltaValue? originalValue, IEqualityComparer<DeltaValue?> deltaValueEqualityComparer)
        : this(GetStatus(newValue, originalValue, deltaValueEqualityComparer), newValue, originalValue)
    {
    }

    /// <summary>
    /// Creates a new instance with specific <paramref name="status"/> and delta values.
    /// </summary>
    /// <param name="status">Delta status.</param>
    /// <param name="newValue">Delta value of an object at the moment (or later). Ignored when <paramref name="status"/> is set to <see cref="DeltaState.Deleted"/>.</param>
    /// <param name="originalValue">Delta value of an object that has changed to produce <paramref name="newValue"/>. Ignored when <paramref name="status"/> is set to <see cref="DeltaState.Created"/>.</param>
    /// <exception cref="NotSupportedException" />
    protected internal Delta(DeltaState status, DeltaValue? newValue, DeltaValue? originalValue)
    {
        // Enforces how each status pairs with its values. Created has only a new value, Deleted
        // has only an original value, and Updated has both. Unchanged has either both values or
        // neither.
        switch (status)
        {
            case DeltaState.Unchanged:
                // Unchanged with both values missing describes a value that is absent on both
                // sides.
                if (newValue is null)
                {
                    Guard.IsNull(originalValue);
                }
                else
                {
                    Guard.IsNotNull(originalValue);
                }
                break;
            case DeltaState.Created:
                Guard.IsNotNull(newValue);
                Guard.IsNull(originalValue);
                break;
            case DeltaState.Updated:
                Guard.IsNotNull(newValue);
                Guard.IsNotNull(originalValue);
                break;
            case DeltaState.Deleted:
                Guard.IsNull(newValue);
                Guard.IsNotNull(originalValue);
                break;
            default:
                // Any enum value outside the four known states is rejected.
                throw new NotSupportedException();
        }

        _status = status;
        _newValue = newValue;
        _originalValue = originalValue;
    }

    /// <summary>
    /// Gets status of a <see cref="Delta" />.
    /// </summary>
    /// <returns>Delta status.</returns>
    public DeltaState GetStatus() => _status;

    /// <summary>
    /// Unchanged is the only state that does not count as a change.
    /// </summary>
    public virtual bool IsChanged() => _status is DeltaState.Created or DeltaState.Updated or DeltaState.Deleted;

    /// <summary>
    /// Indicates whether this delta has a specific status.
    /// </summary>
    /// <param name="state">Delta status.</param>
    /// <returns>
    /// <c>true</c> if this object has specified status,
    /// <c>false</c> otherwise.
    /// </returns>
    protected internal bool HasStatus(DeltaState state) => _status == state;

    /// <summary>
    /// Gets delta representation of a new value.
    /// </summary>
    /// <returns>Delta representation of a new value.</returns>
    public DeltaValue? GetNewValue() => _newValue;

    /// <summary>
    /// Gets delta representation of an old value.
    /// </summary>
    /// <returns>Delta representation of an old value.</returns>
    public DeltaValue? GetOriginalValue() => _originalValue;

    #region Factory

    /// <summary>
    /// Creates an <see cref="Delta" /> instance that contains a new value and is in <see cref="DeltaState.Created"/> state.
    /// </summary>
    /// <param name="newValue">New value instance.</param>
    /// <param name="newValueType">New value instance type.</param>
    /// <returns></returns>
    /// <exception cref="ArgumentNullException">New value is null.</exception>
    public static Delta Created(object newValue, Type newValueType)
        => new(DeltaState.Created, new DeltaValue(newValue, newValueType), null);

    /// <summary>
    /// Creates an <see cref="Delta" /> instance that contains both values and is in <see cref="DeltaState.Updated"/> state.
    /// </summary>
    /// <param name="newValue">New value instance.</param>
    /// <param name="newValueType">New value instance type.</param>
    /// <param name="originalValue">Original value instance (state before changing).</param>
    /// <param name="originalValueType">Original value instance type.</param>
    /// <returns></returns>
    /// <exception cref="ArgumentNullException"><paramref name="newValue"/> or <paramref name="originalValue"/> is null.</exception>
    public static Delta Updated(object newValue, Type newValueType, object originalValue, Type originalValueType)
        => new(DeltaState.Updated, new DeltaValue(newValue, newValueType), new DeltaValue(originalValue, originalValueType));

    /// <summary>
    /// Creates an <see cref="Delta" /> instance that contains original value and is in <see cref="DeltaState.Deleted"/> state.
    /// </summary>
    /// <param name="originalValue">Original value instance (state before changing).</param>
    /// <param name="originalValueType">Original value instance type.</param>
    /// <returns></returns>
    /// <exception cref="ArgumentNullException">Original value is null.</exception>
    public static Delta Deleted(object originalValue, Type originalValueType)
        => new(DeltaState.Deleted, null, new DeltaValue(originalValue, originalValueType));

    /// <summary>
    /// Creates an <see cref="Delta" /> instance that contains a new value and is in <see cref="DeltaState.Created"/> state.
    /// </summary>
    /// <param name="newValue">New value instance.</param>
    /// <returns></returns>
    public static Delta Created(DeltaValue newValue)
        => new(DeltaState.Created, newValue, null);

    /// <summary>
    /// Creates an <see cref="Delta" /> instance that contains both values and is in <see cref="DeltaState.Updated"/> state.
    /// </summary>
    /// <param name="newValue">New value instance.</param>
    /// <param name="originalValue">Original value instance (state before changing).</param>
    /// <returns></returns>
    /// <exception cref="ArgumentNullException"><paramref name="newValue"/> or <paramref name="originalValue"/> is null.</exception>
    public static Delta Updated(DeltaValue newValue, DeltaValue originalValue)
        => new(DeltaState.Updated, newValue, originalValue);

    /// <summary>
    /// Creates an <see cref="Delta" /> instance that contains original value and is in <see cref="DeltaState.Deleted"/> state.
    /// </summary>
    /// <param name="originalValue">Original value instance (state before changing).</param>
    /// <returns></returns>
    /// <exception cref="ArgumentNullException">Original value is null.</exception>
    public static Delta Deleted(DeltaValue originalValue)
        => new(DeltaState.Deleted, null, originalValue);

    #endregion Factory
    protected static DeltaState GetStatus(DeltaValue? newValue, DeltaValue? originalValue, IEqualityComparer<DeltaValue?> deltaValueComparer)
    {
        // When both values exist, the comparer alone decides between Updated and Unchanged. The
        // result depends on both the value type and the value, not on reference identity.
        if (newValue is not null && originalValue is not null)
        {
            if (deltaValueComparer.Equals(newValue, originalValue) is false)
                return DeltaState.Updated;
            return DeltaState.Unchanged;
        }

        if (newValue is not null && originalValue is null)
            return DeltaState.Created;

        if (newValue is null && originalValue is not null)
            return DeltaState.Deleted;

        // Both values are null, so nothing existed before or after, and this is treated as
        // Unchanged.
        return DeltaState.Unchanged;
    }

    #region Generic values factory

    /// <summary>
    /// T is converted to DeltaValue&lt;T&gt; implicitly. A null newValue still produces a non-null
    /// DeltaValue, so the Created guard accepts it.
    /// </summary>
    public static Delta<T> Created<T>(T newValue) => new Delta<T>(DeltaState.Created, newValue, default);
    public static Delta<T> Updated<T>(T newValue, T originalValue) => new Delta<T>(DeltaState.Updated, newValue, originalValue);
    /// <summary>
    /// default here is a null DeltaValue&lt;T&gt;, which is what the Deleted guard requires.
    /// </summary>
    public static Delta<T> Deleted<T>(T originalValue) => new Delta<T>(DeltaState.Deleted, default, originalValue);

    public static Delta<T> Created<T>(DeltaValue<T> newValue) => new Delta<T>(DeltaState.Created, newValue, default);
    public static Delta<T> Updated<T>(DeltaValue<T> newValue, DeltaValue<T> originalValue) => new Delta<T>(DeltaState.Updated, newValue, originalValue);
    public static Delta<T> Deleted<T>(DeltaValue<T> originalValue) => new Delta<T>(DeltaState.Deleted, default, originalValue);

    #endregion

    #region Collection factory

    public static DictionaryObjectDelta<T, TKey, TValue> Created<T, TKey, TValue>(T newValue, IEqualityComparer<TKey>? keyComparer = null, IEqualityComparer<TValue>? valueComparer = null)
        where T : class, IReadOnlyDictionary<TKey, TValue>
        => new DictionaryObjectDelta<T, TKey, TValue>(DeltaState.Created, newValue, default, keyComparer, valueComparer);

    public static DictionaryObjectDelta<T, TKey, TValue> Updated<T, TKey, TValue>(T newValue, T originalValue, IEqualityComparer<TKey>? keyComparer = null, IEqualityComparer<TValue>? valueComparer = null)
        where T : class, IReadOnlyDictionary<TKey, TValue>
        => new DictionaryObjectDelta<T, TKey, TValue>(DeltaState.Updated, newValue, originalValue, keyComparer, valueComparer);

    public static DictionaryObjectDelta<T, TKey, TValue> Deleted<T, TKey, TValue>(T originalValue, IEqualityComparer<TKey>? keyComparer = null, IEqualityComparer<TValue>? valueComparer = null)
        where T : class, IReadOnlyDictionary<TKey, TValue>
        => new DictionaryObjectDelta<T, TKey, TValue>(DeltaState.Deleted, default, originalValue, keyComparer, valueComparer);

    /// <summary>
    /// Dictionaries with string keys compare their keys ordinally and case-sensitively. For
    /// example, "Id" and "id" count as different keys.
    /// </summary>
    public static DictionaryObjectDelta<T, string, TValue> Created<T, TValue>(T newValue, IEqualityComparer<TValue>? valueComparer = null)
        where T : class, IReadOnlyDictionary<string, TValue>
        => Created<T, string, TValue>(newValue, StringComparer.Ordinal, valueComparer);

    public static DictionaryObjectDelta<T, string, TValue> Updated<T, TValue>(T newValue, T originalValue, IEqualityComparer<TValue>? valueComparer = null)
        where T : class, IReadOnlyDictionary<string, TValue>
        => Updated<T, string, TValue>(newValue, originalValue, StringComparer.Ordinal, valueComparer);

    public static DictionaryObjectDelta<T, string, TValue> Deleted<T, TValue>(T originalValue, IEqualityComparer<TValue>? valueComparer = null)
        where T : class, IReadOnlyDictionary<string, TValue>
        => Deleted<T, string, TValue>(originalValue, StringComparer.Ordinal, valueComparer);

    #endregion
}

/// <summary>
/// Represents a set of changes made in <see cref="NewValue"/>.
/// </summary>
/// <typeparam name="T"></typeparam>
public class Delta<T> : Delta
{
    /// <summary>
    /// Works out the status from the values, using the given value comparer or else the default
    /// comparer for T.
    /// </summary>
    public Delta(DeltaValue<T>? newValue, DeltaValue<T>? originalValue, IEqualityComparer<T>? equalityComparer = null)
        : base(newValue, originalValue, new DeltaValueEqualityComparer<T>(equalityComparer))
    {
    }

    public Delta(DeltaState status, DeltaValue<T>? newValue, DeltaValue<T>? originalValue)
        : base(status, newValue, originalValue)
    {
    }

    /// <summary>
    /// Gets delta representation of a value after changes.
    /// </summary>
    /// <returns>Delta representation of a value after changes.</returns>
    public new DeltaValue<T>? GetNewValue() => (DeltaValue<T>?)base.GetNewValue();

    /// <summary>
    /// Gets delta representation of a value before changes.
    /// </summary>
    /// <returns>Delta representation of a value before changes.</returns>
    public new DeltaValue<T>? GetOriginalValue() => (DeltaValue<T>?)base.GetOriginalValue();

    /// <summary>
    /// Gets a value indicating whether <see cref="NewValue"/> and <see cref="OldValue"/> are the same.
    /// Same in this context means that <see cref="Status"/> is <see cref="DeltaState.Unchanged"/>.
    /// </summary>
    /// <param name="value"><see cref="NewValue"/> content.</param>
    /// <returns><c>true</c> when <see cref="NewValue"/> and <see cref="OldValue"/> are the same, <c>false</c> otherwise.</returns>
    public virtual bool IsUnchanged([NotNullWhen(returnValue: true)] out DeltaValue<T>? value)
    {
        if (HasStatus(DeltaState.Unchanged))
        {
            // Unchanged can also hold two null values, so this value may be null despite the
            // attribute.
            value = GetNewValue()!;
            return true;
        }

        value = null;
        return false;
    }

    /// <summary>
    /// Gets a value indicating whether <see cref="NewValue"/> is <see cref="DeltaState.Created"/>.
    /// </summary>
    /// <param name="newValue"><see cref="NewValue"/> content.</param>
    /// <returns><c>true</c> when <see cref="NewValue"/> is <see cref="DeltaState.Created"/>, <c>false</c> otherwise.</returns>
    public virtual bool IsCreated([NotNullWhen(returnValue: true)] out DeltaValue<T>? newValue)
    {
        if (HasStatus(DeltaState.Created))
        {
            newValue = GetNewValue()!;
            return true;
        }

        newValue = null;
        return false;
    }

    /// <summary>
    /// Gets a value indicating whether <see cref="NewValue"/> is <see cref="DeltaState.Updated"/>.
    /// When true, old value instance is set to <paramref name="change" />.<see cref="ValueChanged{T}.OldValue" />.
    /// New value instance is set to <paramref name="change" />.<see cref="ValueChanged{T}.NewValue" />.
    /// </summary>
    /// <param name="change">Old/new value.</param>
    /// <returns><c>true</c> when <see cref="NewValue"/> is <see cref="DeltaState.Updated"/>, <c>false</c> otherwise.</returns>
    public virtual bool IsUpdated([NotNullWhen(returnValue: true)] out ValueChanged<DeltaValue<T>>? change)
    {
        if (HasStatus(DeltaState.Updated))
        {
            change = new ValueChanged<DeltaValue<T>>(GetNewValue()!, GetOriginalValue()!);
            return true;
        }

        change = null;
        return false;
    }

    /// <summary>
    /// Gets a value indicating whether <see cref="NewValue"/> is <see cref="DeltaState.Deleted"/>.
    /// </summary>
    /// <param name="originalValue"><see cref="OldValue"/> content.</param>
    /// <returns><c>true</c> when <see cref="NewValue"/> is <see cref="DeltaState.Deleted"/>, <c>false</c> otherwise.</returns>
    public virtual bool IsDeleted([NotNullWhen(returnValue: true)] out DeltaValue<T>? originalValue)
    {
        if (HasStatus(DeltaState.Deleted))
        {
            originalValue = GetOriginalValue()!;
            return true;
        }

        originalValue = null;
        return false;
    }

    /// <summary>
    /// An update counts as an unset when it goes from a non-default value to a null or default one.
    /// For example, an int changed from 5 to 0 is an unset, while 0 to 5 is not.
    /// </summary>
    public virtual bool IsUnset([MaybeNullWhen(returnValue: false)] out T originalValue)
    {
        if (IsUpdated(out var v)
            && ObjectHelper.IsNullOrDefault(v.OldValue.Value) is false
            && ObjectHelper.IsNullOrDefault(v.NewValue.Value))
        {
            originalValue = v.OldValue.Value;
            return true;
        }

        originalValue = default;
        return false;
    }

    public static Delta<T> From(Delta delta)
    {
        Guard.IsNotNull(delta);
        // A typed delta is returned as is, so no copy is made.
        if (delta is Delta<T> typedDelta) return typedDelta;
        var status = delta.GetStatus();
        var newValue = GetDeltaValue<T>(delta.GetNewValue());
        var originalValue = GetDeltaValue<T>(delta.GetOriginalValue());
        return new Delta<T>(status, newValue, originalValue);
    }

    private static DeltaValue<TTo>? GetDeltaValue<TTo>(DeltaValue? value)
    {
        if (value is null) return null;
        // Untyped values are rewrapped. The cast to T throws if the stored object is not a T.
        return value as DeltaValue<TTo> ?? value.ToDeltaValue<TTo>();
    }
}
