/*
 * Immutable, inclusive range of calendar dates. The public constructor rejects an end before the
 * start, while the internal one leaves both ends at DateOnly's default.
 */
using System;

namespace CyroRex.Expose.Net;

public sealed record DateRange {
    internal DateRange() {
    }

    public DateRange(DateOnly start, DateOnly end) {
        if (start > end) {
            throw new ArgumentOutOfRangeException(nameof(end), $"End date must be greater than or equal to start date.");
        }

        Start = start;
        End = end;
    }

    public DateOnly Start {
        get;
    }

    public DateOnly End {
        get;
    }

    /// <summary>
    /// Counts day boundaries, not days covered, so a range where Start equals End gives 0.
    /// </summary>
    public int? Days => End.DayNumber - Start.DayNumber;

    /// <summary>
    /// Counts whole calendar months and succeeds only when adding them to Start lands exactly on
    /// End: Jan 15 to Mar 15 gives 2 and true, while Jan 15 to Mar 20 gives false with months reset
    /// to 0.
    /// </summary>
    public bool TryGetMonths(out int months) {
        months = ((End.Year - Start.Year) * 12) + (End.Month - Start.Month);

        if (Start.AddMonths(months) == End) {
            return true;
        }

        months = 0;
        return false;
    }

    public bool Contains(DateOnly date) {
        return date >= Start && date <= End;
    }

    public bool Contains(DateTime dateTime) {
        return Contains(DateOnly.FromDateTime(dateTime));
    }
}
