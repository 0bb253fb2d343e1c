namespace CyroRex.Collections.Comparers;

/// <summary>
/// Whether a <see cref="CollectionComparer{T}"/> compares elements in their order or as multisets.
/// </summary>
public enum CollectionOrderComparision
{
    /// <summary>Elements are compared position by position.</summary>
    Respective,

    /// <summary>Order is ignored: both sides must hold the same elements the same number of times.</summary>
    Irrespective
}
