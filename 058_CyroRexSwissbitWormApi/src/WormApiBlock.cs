namespace CyroRex.SwissbitWormApi;

/// <summary>
/// The 512 bytes of one block as read from the card.
/// </summary>
public sealed class WormApiBlock
{
    public WormApiBlock(byte[] data)
    {
        Data = data ?? throw new ArgumentNullException(nameof(data));
    }

    public byte[] Data { get; }
}

/// <summary>
/// Several consecutive blocks read in one call; Data holds Count * 512 bytes.
/// </summary>
public sealed class WormApiBlocks
{
    public WormApiBlocks(byte[] data)
    {
        Data = data ?? throw new ArgumentNullException(nameof(data));
    }

    public byte[] Data { get; }

    public int Count => Data.Length / 512;
}
