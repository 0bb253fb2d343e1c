namespace WellaLio;

/// <summary>
/// A period from <see cref="Start"/> to <see cref="End"/>, both included (a licence feature's validity, a storage's
/// customer warranty). A missing bound leaves the period open on that side.
/// </summary>
public sealed class DateTimeRange
{
    public DateTimeRange(DateTime? start, DateTime? end)
    {
        Start = start ?? DateTime.MinValue;
        End = end ?? DateTime.MaxValue;
    }

    public DateTime Start { get; }

    public DateTime End { get; }

    public override string ToString() => $"{Start:O} - {End:O}";
}
