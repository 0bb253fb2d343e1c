/*
 * Intersection and overlap tests for ranges whose bounds are nullable structs, where a missing
 * bound means that side is open.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Diagnostics;
using WellaLio;

namespace Utilities;

internal static class RangeOperations
{
    /// <summary>
    /// Both ranges must be non-null. When one reports unbounded, the other range object is returned
    /// as it is.
    /// </summary>
    public static Range<T>? Intersect<T>(Range<T>? x, Range<T>? y, IComparer<T>? comparer = default) where T : struct, IComparable
    {
        Guard.IsNotNull(x);
        Guard.IsNotNull(y);

        if (x.IsUnbounded())
        {
            return y;
        }
        if (y.IsUnbounded())
        {
            return x;
        }

        return IntersectBounds(x.From, x.To, y.From, y.To, comparer);
    }
    /// <summary>
    /// Takes the later of the two starts and the earlier of the two ends. For example, [1,5] and
    /// [3,9] give [3,5]; [1,2] and [4,6] give a start of 4 and an end of 2, so the result is null.
    /// Touching ranges [1,3] and [3,5] give [3,3], which is not null.
    /// </summary>
    internal static Range<T>? IntersectBounds<T>(T? aa, T? ab, T? ac, T? ad, IComparer<T>? comparer = default) where T : struct, IComparable
    {
        if (comparer == null)
        {
            comparer = Comparer<T>.Default;
        }

        // A range whose start is after its end is rejected before any intersecting.
        if (aa.HasValue && ab.HasValue && comparer.Compare(aa!.Value, ab.Value) > 0)
        {
            throw new ArgumentOutOfRangeException("from");
        }

        if (ac.HasValue && ad.HasValue && comparer.Compare(ac.Value, ad.Value) > 0)
        {
            throw new ArgumentOutOfRangeException("y.from");
        }

        var from = aa.HasValue && ac.HasValue
            ? comparer.Compare(aa.Value, ac.Value) >= 0 ? aa : ac
            : aa ?? ac;

        var to = ab.HasValue && ad.HasValue
            ? comparer.Compare(ab.Value, ad.Value) <= 0 ? ab : ad
            : ab ?? ad;

        return from.HasValue && to.HasValue && comparer.Compare(from.Value, to.Value) > 0
            ? null
            : new Range<T>(from, to);
    }
    /// <summary>
    /// Ranges overlap exactly when their intersection is non-null, so ranges that only share an
    /// endpoint count as overlapping.
    /// </summary>
    public static bool Overlaps<T>(Range<T>? x, Range<T>? y, IComparer<T>? comparer = default) where T : struct, IComparable
    {
        return Intersect(x, y, comparer) is not null;
    }
    internal static bool OverlapsBounds<T>(T? aa, T? ab, T? ac, T? ad, IComparer<T>? comparer = default) where T : struct, IComparable
    {
        return IntersectBounds(aa, ab, ac, ad, comparer) is not null;
    }
}
