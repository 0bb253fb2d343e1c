namespace CyroRex.NWS4;

/// <summary>
/// Source of the signing time.
/// </summary>
public interface IDateTimeProvider
{
    DateTime UtcNow { get; }
}

/// <summary>
/// Reads the system clock.
/// </summary>
public sealed class DefaultDateTimeProvider : IDateTimeProvider
{
    public static readonly DefaultDateTimeProvider Instance = new();

    public DateTime UtcNow => DateTime.UtcNow;
}
