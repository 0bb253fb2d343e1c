namespace App.Device;

/// <summary>
/// Checks an entry read from a card before its record is parsed.
/// </summary>
internal static class EntryGuard
{
    /// <summary>Throws when there is no entry or the entry holds no data.</summary>
    public static void EnsureValid(TransportMessage entry)
    {
        ArgumentNullException.ThrowIfNull(entry);

        if (entry.Data.IsEmpty)
            throw new InvalidDataException("The entry holds no data.");
    }
}
