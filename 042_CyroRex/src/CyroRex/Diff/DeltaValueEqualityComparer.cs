/*
 * Compares DeltaValue instances by their recorded ValueType first and then by their payloads. The
 * non-generic comparer looks up a cached default comparer for each type at runtime. The generic
 * comparer uses a caller-supplied inner comparer and also serves the non-generic interface by
 * casting.
 */
using System.Collections;

namespace CyroRex.Diff;

internal sealed class DeltaValueEqualityComparer : IEqualityComparer<DeltaValue>
{
    public static readonly DeltaValueEqualityComparer Instance = new DeltaValueEqualityComparer();

    public bool Equals(DeltaValue? x, DeltaValue? y)
    {
        if (x == y) return true;
        if (x is null || y is null) return false;
        // Values recorded under different types are never equal, even when their payloads would
        // be, because ValueType is compared before the payloads.
        if (x.ValueType != y.ValueType) return false;
        // GetDefault returns a per-type cached wrapper around EqualityComparer<T>.Default for the
        // recorded type.
        return EqualityComparer.GetDefault(x.ValueType!).Equals(x.Value, y.Value);
    }

    public int GetHashCode(DeltaValue obj)
    {
        var valueType = obj.ValueType!;
        var internalComparer = EqualityComparer.GetDefault(valueType);
        var hashCode = new HashCode();
        hashCode.Add(valueType);
        hashCode.Add(obj.Value!, internalComparer);
        return hashCode.ToHashCode();
    }
}

internal sealed class DeltaValueEqualityComparer<T> : IEqualityComparer<DeltaValue<T>>, IEqualityComparer<DeltaValue>
{
    public static readonly DeltaValueEqualityComparer<T> Default = new DeltaValueEqualityComparer<T>();

    public IEqualityComparer<T> InnerComparer { get; }

    public DeltaValueEqualityComparer(IEqualityComparer<T>? equalityComparer = null)
    {
        // The resulting InnerComparer is never null; DynamicObjectDelta reads it back as its
        // ValueEqualityComparer.
        InnerComparer = equalityComparer ?? EqualityComparer<T>.Default;
    }

    public bool Equals(DeltaValue<T>? x, DeltaValue<T>? y)
    {
        if (x == y) return true;
        if (x is null || y is null) return false;
        if (x.ValueType != y.ValueType) return false;
        return InnerComparer.Equals(x.Value, y.Value);
    }

    public int GetHashCode(DeltaValue<T>? obj)
        => HashCode.Combine(obj.ValueType, obj.Value is { } ? InnerComparer.GetHashCode(obj.Value) : 0);

    /// <summary>
    /// Arguments must be DeltaValue&lt;T&gt; instances or null, because the explicit cast throws
    /// InvalidCastException for any other DeltaValue.
    /// </summary>
    bool IEqualityComparer<DeltaValue>.Equals(DeltaValue? x, DeltaValue? y)
        => Equals((DeltaValue<T>?)x, (DeltaValue<T>?)y);

    int IEqualityComparer<DeltaValue>.GetHashCode(DeltaValue? obj)
        => GetHashCode((DeltaValue<T>?)obj);
}
