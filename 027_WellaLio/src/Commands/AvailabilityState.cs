namespace Commands;

internal enum AvailabilityState
{
    /// <summary>
    /// Available is 0, so a default AvailabilityState reads as Available.
    /// </summary>
    Available,
    Down,
    Unavailable,
    Undefined,
    Unknown,
    Up,
}
