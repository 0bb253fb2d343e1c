using CommunityToolkit.Diagnostics;

namespace WellaLio.API.DTOs;

/// <summary>
/// A period from <see cref="Start"/> to <see cref="End"/>, both included (a licence feature's
/// validity, a storage's customer warranty).
/// </summary>
public sealed class DateTimeRangeDTO
{
    public DateTimeRangeDTO()
    {
    }

    public DateTimeRangeDTO(DateTimeRange range)
    {
        Guard.IsNotNull(range, nameof(range));

        Start = range.Start;
        End = range.End;
    }

    public DateTime Start { get; set; }

    public DateTime End { get; set; }

    public DateTimeRange ToDateTimeRange() => new(Start, End);
}
