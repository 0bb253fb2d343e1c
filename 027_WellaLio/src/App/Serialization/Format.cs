namespace App.Serialization;

/// <summary>
/// The formats of the values stored as text pairs.
/// </summary>
internal static class Format
{
    /// <summary>
    /// The round-trip date and time with its offset, e.g. "2021-03-04T10:00:00.0000000+01:00".
    /// </summary>
    public const string DateTime = "O";
}
