/*
 * Models an inclusive span of DateTimeOffset values in which either bound may be null for an open
 * end, ordered by DateTimeOffsetComparer.Instance. Every constructor and factory ends in the
 * (from, to) constructor, so the base check that from is not after to covers each of them.
 */
using System.Diagnostics.CodeAnalysis;
using Utilities;

namespace WellaLio;

public sealed class DateTimeOffsetRange :
    Range<DateTimeOffset>,
    IEquatable<DateTimeOffsetRange>,
    IDeepCloneable<DateTimeOffsetRange>
{
    public DateTimeOffsetRange()
        : this(default(DateTimeOffset?), default(DateTimeOffset?))
    {
    }

    /// <summary>
    /// Null passes through range?.From and range?.To as an unbounded pair, which the base accepts,
    /// and this body then throws ArgumentNullException.
    /// </summary>
    public DateTimeOffsetRange([NotNull] DateTimeOffsetRange range)
        : this(range?.From, range?.To)
    {
        if (range == null)
        {
            throw new ArgumentNullException(nameof(range));
        }
    }

    public DateTimeOffsetRange(DateTimeOffset value)
        : this(value, value)
    {
    }

    public DateTimeOffsetRange(DateTimeOffset? from, DateTimeOffset? to)
        : base(from, to, DateTimeOffsetComparer.Instance)
    {
    }

    public static DateTimeOffsetRange CreateDegenerate(DateTimeOffset value)
        => new DateTimeOffsetRange(value, value);

    public static DateTimeOffsetRange CreateMonthRange(Year year, Month month)
    {
        var from = DateTimeUtil.FirstDayOfMonth((int)year, (int)month);
        var to = DateTimeUtil.LastDayOfMonth((int)year, (int)month);
        return new DateTimeOffsetRange(from, to);
    }

    public static DateTimeOffsetRange CreateYearRange(Year year)
    {
        var from = DateTimeUtil.FirstDayOfYear((int)year);
        var to = DateTimeUtil.LastDayOfYear((int)year);
        return new DateTimeOffsetRange(from, to);
    }

    /// <summary>
    /// Only a range with both bounds can qualify. Bounds are compared in UTC, so a start at local
    /// midnight on a month's first day with a positive offset lands in the previous month and
    /// fails.
    /// </summary>
    internal bool IsSingleMonth()
    {
        if (IsBounded())
        {
            var from = From.Value.UtcDateTime;
            var to = To.Value.UtcDateTime;
            return from.Year == to.Year && from.Month == to.Month;
        }
        return false;
    }

    public override int GetHashCode()
        => HashCode.Combine(From, To);

    public override bool Equals([NotNullWhen(true)] object? obj)
        => Equals(obj as DateTimeOffsetRange);

    public bool Equals([NotNullWhen(true)] DateTimeOffsetRange? other)
        => Equals(this, other);

    public static bool Equals([NotNullWhen(true)] DateTimeOffsetRange? x, [NotNullWhen(true)] DateTimeOffsetRange? y)
    {
        if (ReferenceEquals(x, y))
        {
            return true;
        }
        if (x is null || y is null)
        {
            return false;
        }
        // Lifted == on DateTimeOffset? compares instants, so bounds with different offsets but the
        // same UTC time are equal, and two null bounds match.
        return x.From == y.From && x.To == y.To;
    }

    public DateTimeOffsetRange DeepClone()
        => new DateTimeOffsetRange(From, To);

    object IDeepCloneable.DeepClone()
        => DeepClone();

    public static bool operator ==(DateTimeOffsetRange? x, DateTimeOffsetRange? y)
        => Equals(x, y);

    public static bool operator !=(DateTimeOffsetRange? x, DateTimeOffsetRange? y)
        => !Equals(x, y);
}
