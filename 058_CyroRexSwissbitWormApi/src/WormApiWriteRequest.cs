namespace CyroRex.SwissbitWormApi;

/// <summary>
/// The data of one entry to append to the card.
/// </summary>
public sealed class WormApiWriteRequest
{
    public WormApiWriteRequest(byte[] data)
    {
        Data = data ?? throw new ArgumentNullException(nameof(data));
    }

    public byte[] Data { get; }
}

/// <summary>
/// The outcome of a write: the hash of the new entry and of the entry before it, null for the
/// first entry on the card.
/// </summary>
public sealed class WormApiWriteResult
{
    public WormApiWriteResult(WormApiEntryHash entryHash, WormApiEntryHash? previousEntryHash)
    {
        EntryHash = entryHash ?? throw new ArgumentNullException(nameof(entryHash));
        PreviousEntryHash = previousEntryHash;
    }

    public WormApiEntryHash EntryHash { get; }

    public WormApiEntryHash? PreviousEntryHash { get; }
}

/// <summary>
/// The 32-byte SHA-256 hash that chains an entry to the one before it.
/// </summary>
public sealed class WormApiEntryHash
{
    public const int Length = 32;

    private readonly byte[] _value;

    public WormApiEntryHash(ReadOnlySpan<byte> value)
    {
        if (value.Length != Length)
            throw new ArgumentException($"Entry hash must be {Length} bytes long.", nameof(value));

        _value = value.ToArray();
    }

    public byte[] ToArray() => (byte[])_value.Clone();

    public override string ToString() => Convert.ToHexString(_value);
}
