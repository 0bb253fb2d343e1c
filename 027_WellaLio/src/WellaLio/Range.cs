using System.Diagnostics.CodeAnalysis;
using Utilities;

namespace WellaLio;

/// <summary>
/// A range with optional bounds, where a null bound leaves that side open. Both bounds are
/// inclusive.
/// </summary>
public class Range<T> :
    IEquatable<Range<T>>
    where T : struct, IComparable
{
    private readonly IComparer<T> comparer;
    private readonly T? from;
    private readonly T? to;

    public Range()
        : this(default(T?), default(T?))
    {
    }

    public Range(IComparer<T> comparer)
        : this(default(T?), default(T?), comparer)
    {
    }

    /// <summary>
    /// Without a comparer, StructComparer&lt;T&gt; orders the bounds.
    /// </summary>
    public Range(T? from, T? to)
        : this(from, to, new StructComparer<T>())
    {
    }

    public Range(T? from, T? to, IComparer<T> comparer)
    {
        this.comparer = comparer ?? throw new ArgumentNullException(nameof(comparer));
        // A lower bound above the upper bound is rejected and reported against from. Equal bounds
        // are allowed and form a degenerate range.
        if (from != null && to != null && this.comparer.Compare(from.Value, to.Value) > 0)
        {
            throw new ArgumentException(
                "The range becomes a contradiction because the lower bound is greater than the upper bound.",
                nameof(from));
        }
        this.from = from;
        this.to = to;
    }

    /// <summary>
    ///     Gets the lower bound of the range.
    /// </summary>
    /// <value>
    ///     The lower bound.
    /// </value>
    public T? From
    {
        get => from;
    }

    /// <summary>
    ///     Gets the upper bound of the range.
    /// </summary>
    /// <value>
    ///     The upper bound.
    /// </value>
    public T? To
    {
        get => to;
    }

    /// <summary>
    /// True when at least one bound is set.
    /// </summary>
    public bool IsSpecified()
        => From != null || To != null;

    /// <summary>
    /// True when both bounds are set; IsUnbounded is true when neither is set.
    /// </summary>
    public bool IsBounded()
        => From != null && To != null;

    public bool IsUnbounded()
        => From == null && To == null;

    /// <summary>
    ///     Determines whether this instance is degenerate.
    /// </summary>
    /// <returns>
    ///     A boolean value that indicates whether per this instance <see cref="From"/> is equal to <see cref="To"/>.
    /// </returns>
    public bool IsDegenerate()
        => IsBounded() && comparer.Compare(From.Value, To.Value) == 0;

    /// <summary>
    ///     Determines whether per this instance, the range contains the specified value.
    /// </summary>
    /// <param name="value">
    ///     A value.
    /// </param>
    /// <returns>
    ///     A boolean value that indicates whether per this instance, the range contains the specified value.
    /// </returns>
    public bool Contains(T value)
    {
        // Both ends are inclusive and a missing bound sets no limit. For the range 1..5,
        // Contains(1) and Contains(5) are true and Contains(6) is false.
        if (From != null)
        {
            if (comparer.Compare(value, From.Value) < 0)
            {
                return false;
            }
        }
        if (To != null)
        {
            if (comparer.Compare(value, To.Value) > 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    ///     Determines the intersection of the two ranges.
    /// </summary>
    /// <param name="other">
    ///     The other range to intersect with.
    /// </param>
    /// <returns>
    ///     The intersection of the two ranges, or <b>null</b> if there is no intersection
    ///     between the ranges.
    /// </returns>
    [return: MaybeNull]
    public Range<T> IntersectWith([NotNull] Range<T> other)
    {
        if (other == null)
        {
            throw new ArgumentNullException(nameof(other));
        }
        return RangeOperations.Intersect(this, other, comparer);
    }

    /// <summary>
    ///     Determines whether this instance has an intersection with the specified range.
    /// </summary>
    /// <param name="other">
    ///     The other range.
    /// </param>
    /// <returns>
    ///     <b>true</b> if this instance has an intersection with <paramref name="other"/> range; otherwise, <b>false</b>.
    /// </returns>
    public bool HasIntersectionWith([NotNull] Range<T> other)
    {
        return RangeOperations.Overlaps(this, other, comparer);
    }

    /// <inheritdoc/>
    [return: NotNull]
    public override string ToString()
        => $"{From}:{To}";

    public override int GetHashCode()
        => HashCode.Combine(From, To);

    public override bool Equals([NotNullWhen(true)] object? obj)
        => obj is Range<T> range && Equals(range);

    public bool Equals([AllowNull] Range<T> other)
        => Equals(this, other);

    /// <summary>
    /// Equality compares bounds with T.CompareTo, not with this range's comparer, and ignores which
    /// comparer each range holds.
    /// </summary>
    public static bool Equals([AllowNull] Range<T> x, [AllowNull] Range<T> y)
    {
        if (ReferenceEquals(x, y))
        {
            return true;
        }
        if (x is null || y is null)
        {
            return false;
        }
        return
            Compare(x.From, y.From) &&
            Compare(x.To, y.To);
    }

    /// <summary>
    /// Two missing bounds are equal; a missing bound never equals a present one.
    /// </summary>
    static bool Compare(T? x, T? y)
    {
        if (x is null && y is null)
        {
            return true;
        }
        if (x is null || y is null)
        {
            return false;
        }
        return x.Value.CompareTo(y.Value) == 0;
    }
}
