using System.Buffers.Binary;
using System.Security.Cryptography;
using App.Printing.Storage;

namespace App.Device;

/// <summary>
/// One entry as a Swissbit card (or its emulator, see SwissbitVolume.BuildRecord) stores it: a 4-byte big-endian
/// data length, the data, zero padding up to a multiple of 16, the previous entry's 32-byte digest and the SHA-256
/// digest of everything before it, the whole padded with zeros to 512-byte blocks.
/// </summary>
internal sealed class TransportMessage
{
    private const int BlockSize = 512;
    private const int DigestLength = 32;

    /// <summary>The longest data whose entry size still fits an int.</summary>
    private const int MaxDataLength = int.MaxValue - 2 * BlockSize;

    private TransportMessage(byte[] data, TrailerDigest previousDigest, TrailerDigest digest, int blocksCount)
    {
        Data = data;
        PreviousDigest = previousDigest;
        Digest = digest;
        BlocksCount = blocksCount;
    }

    /// <summary>The entry's data, without its length, padding and digests.</summary>
    public ReadOnlyMemory<byte> Data { get; }

    public TrailerDigest PreviousDigest { get; }

    public TrailerDigest Digest { get; }

    /// <summary>The number of 512-byte blocks the entry takes on the card.</summary>
    public int BlocksCount { get; }

    /// <summary>The number of blocks an entry with <paramref name="dataLength"/> bytes of data takes.</summary>
    public static int GetBlockCount(int dataLength)
    {
        if (dataLength < 0 || dataLength > MaxDataLength)
            throw new ArgumentOutOfRangeException(nameof(dataLength));

        return (GetDigestOffset(dataLength) + 2 * DigestLength + BlockSize - 1) / BlockSize;
    }

    /// <summary>Reads the data length that the first block of an entry starts with.</summary>
    public static bool TryReadLength(BlockData firstBlock, out int dataLength)
    {
        var bytes = ToArray(firstBlock);
        var length = bytes.Length >= 4 ? BinaryPrimitives.ReadUInt32BigEndian(bytes) : uint.MaxValue;

        // A length that cannot fit the card's address space is no entry.
        if (length > MaxDataLength)
        {
            dataLength = 0;
            return false;
        }

        dataLength = (int)length;
        return true;
    }

    public static bool TryParse(out TransportMessage entry, ReadOnlySpan<BlockData> blocks)
    {
        using var stream = new MemoryStream();
        foreach (var block in blocks)
            block.WriteTo(stream);

        return TryParse(out entry, stream.ToArray());
    }

    /// <summary>
    /// Parses blocks that hold exactly one whole entry whose digest matches its content.
    /// </summary>
    public static bool TryParse(out TransportMessage entry, BlockData blocks) => TryParse(out entry, ToArray(blocks));

    private static bool TryParse(out TransportMessage entry, byte[] bytes)
    {
        entry = null!;

        if (bytes.Length < BlockSize || bytes.Length % BlockSize != 0)
            return false;

        var length = BinaryPrimitives.ReadUInt32BigEndian(bytes);
        if (length > MaxDataLength)
            return false;

        var dataLength = (int)length;
        var blocksCount = GetBlockCount(dataLength);
        if ((long)blocksCount * BlockSize != bytes.Length)
            return false;

        var digestOffset = GetDigestOffset(dataLength);
        var hashedLength = digestOffset + DigestLength;

        Span<byte> digest = stackalloc byte[DigestLength];
        SHA256.HashData(bytes.AsSpan(0, hashedLength), digest);

        if (!digest.SequenceEqual(bytes.AsSpan(hashedLength, DigestLength)))
            return false;

        entry = new TransportMessage(
            bytes.AsSpan(4, dataLength).ToArray(),
            new TrailerDigest(bytes.AsSpan(digestOffset, DigestLength)),
            new TrailerDigest(digest),
            blocksCount);
        return true;
    }

    /// <summary>Where the previous digest starts: after the length, the data and the padding to 16 bytes.</summary>
    private static int GetDigestOffset(int dataLength) => 4 + dataLength + (16 - (4 + dataLength) % 16) % 16;

    private static byte[] ToArray(BlockData data)
    {
        using var stream = new MemoryStream();
        data.WriteTo(stream);
        return stream.ToArray();
    }
}
