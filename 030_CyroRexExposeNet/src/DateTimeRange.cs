/*
 * Immutable range of two DateTime values, with both ends included by Contains. The public
 * constructor throws when end precedes start, and the comparisons look only at ticks, not at
 * DateTimeKind.
 */
using System;

namespace CyroRex.Expose.Net;

public sealed record DateTimeRange {
    internal DateTimeRange() {
    }

    public DateTimeRange(DateTime start, DateTime end) {
        if (start > end) {
            throw new ArgumentOutOfRangeException(nameof(end), $"End date must be greater than or equal to start date.");
        }

        Start = start;
        End = end;
    }

    public DateTime Start {
        get;
    }

    public DateTime End {
        get;
    }

    public bool Contains(DateTime date) {
        return date >= Start && date <= End;
    }
}
