namespace CyroRex.Collections.Comparers;

using System.Collections.Generic;

/// <summary>
/// Base of <see cref="CollectionComparer{T}"/>, with factories for its two order modes.
/// </summary>
public abstract class CollectionComparer
{
    public static CollectionComparer<T> Respective<T>(IEqualityComparer<T> equalityComparer) =>
        new(CollectionOrderComparision.Respective, equalityComparer);

    public static CollectionComparer<T> Irrespective<T>(IEqualityComparer<T> equalityComparer) =>
        new(CollectionOrderComparision.Irrespective, equalityComparer);
}
