/*
 * Models a date range whose start, end or both may be open, where a null bound means unbounded on
 * that side and Infinite leaves both open. The two comparers put a null start before every date
 * and a null end after every date, which lets Contains treat an open bound as always satisfied. A
 * bounded range also reports its length in days and, when the end lands on the same day of the
 * month, in whole months.
 */
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Expose.Net;

/// <remarks>
/// Keeping empty constructor in record in order to prevent creation from JavaScript deserialization.
/// </remarks>
public sealed record UnboundedDateRange
{
    public static readonly UnboundedDateRange Infinite = new();

    public static readonly IComparer<DateOnly?> StartDateValueComparer = UnboundedDateRangeStartDateComparer.Instance;

    public static readonly IComparer<DateOnly?> EndDateValueComparer = UnboundedDateRangeEndDateComparer.Instance;

    internal UnboundedDateRange()
    {
    }

    /// <exception cref="ArgumentOutOfRangeException"><paramref name="end" /> cannot be before <paramref name="start" />.</exception>
    public UnboundedDateRange(DateOnly? start, DateOnly? end)
    {
        // Checked only when both bounds are set; equal dates pass and give a zero-day range.
        if (start.HasValue && end.HasValue && end.Value < start.Value)
        {
            throw new ArgumentOutOfRangeException(nameof(end), "End date must be greater than or equal to start date.");
        }

        Start = start;
        End = end;
    }

    public DateOnly? Start { get; }

    public DateOnly? End { get; }

    public bool HasValue => Start != null || End != null;

    /// <summary>
    /// The end day is not counted: day numbers 100 and 130 give 30, and a single-day range gives 0.
    /// </summary>
    public int? Days => IsBounded ? End.Value.DayNumber - Start.Value.DayNumber : null;

    [MemberNotNullWhen(true, nameof(Start), nameof(End))]
    public bool IsBounded => Start != null && End != null;

    public bool TryGetMonths(out int months)
    {
        if (IsBounded)
        {
            // Counts by year and month only. A start on day 15 with an end on day 15 two months
            // later gives 2, the check below confirms it, and true is returned; with an end on day
            // 10 the check fails and months is reset to 0.
            months = (End.Value.Year - Start.Value.Year) * 12 + (End.Value.Month - Start.Value.Month);

            var startPlusMonths = Start.Value.AddMonths(months);

            if (startPlusMonths == End)
            {
                return true;
            }
        }

        months = 0;
        return false;
    }

    public bool Contains(DateOnly date)
    {
        // Both comparisons are inclusive, so the Start and End dates themselves are included. An open
        // end always passes its side.
        return StartDateValueComparer.Compare(date, Start) >= 0 && EndDateValueComparer.Compare(date, End) <= 0;
    }

    public static UnboundedDateRange From(DateOnly? start) => new(start, null);

    public static UnboundedDateRange To(DateOnly? end) => new(null, end);
}

public sealed class UnboundedDateRangeStartDateComparer : IComparer<DateOnly?>
{
    public static readonly UnboundedDateRangeStartDateComparer Instance = new();

    public int Compare(DateOnly? x, DateOnly? y)
    {
        if (x == null && y == null)
        {
            return 0;
        }

        if (x == null)
        {
            // An open start precedes every date.
            return -1;
        }

        if (y == null)
        {
            return 1;
        }

        return x.Value.CompareTo(y.Value);
    }
}

public sealed class UnboundedDateRangeEndDateComparer : IComparer<DateOnly?>
{
    public static readonly UnboundedDateRangeEndDateComparer Instance = new();

    public int Compare(DateOnly? x, DateOnly? y)
    {
        if (x == null && y == null)
        {
            return 0;
        }

        if (x == null)
        {
            // An open end follows every date.
            return 1;
        }

        if (y == null)
        {
            return -1;
        }

        return x.Value.CompareTo(y.Value);
    }
}
