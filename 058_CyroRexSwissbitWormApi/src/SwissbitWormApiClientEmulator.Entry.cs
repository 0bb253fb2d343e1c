using System.Buffers.Binary;
using System.Security.Cryptography;
using CyroRex.SwissbitWormApi.Core.Extensions;

namespace CyroRex.SwissbitWormApi;

/// <summary>
/// The layout of one entry on the emulated card, appended as whole 512-byte blocks:
/// the magic "WORM", the data length (4 bytes, little-endian), the data, zero padding, then the
/// trailer, which ends at the end of the last block: the entry's block count (4 bytes,
/// little-endian) and the entry hash (32 bytes).
/// The hash is SHA-256 over the previous entry's hash (nothing for the first entry), the header and
/// the data, so every entry chains to the one before it.
/// </summary>
public sealed partial class SwissbitWormApiClientEmulator
{
    internal static readonly byte[] EntryMagic = "WORM"u8.ToArray();
    internal const int EntryHeaderLength = 8;
    private const int EntryTrailerLength = sizeof(uint) + WormApiEntryHash.Length;

    private static byte[] BuildEntryBytes(WormApiWriteRequest writeRequest, WormApiEntryHash? prevHash, out WormApiEntryHash currentHash)
    {
        var data = writeRequest.Data;
        int contentLength = EntryHeaderLength + data.Length;

        // The trailer must not cross a block boundary, so it moves to the next block when the
        // content leaves too little room in its last block. It is written at the end of that block,
        // so readers find the hash there even when its last bytes are zero.
        int trailerStart = contentLength;
        if (contentLength % BlockSize + EntryTrailerLength > BlockSize)
            trailerStart = contentLength.ToBlockCount() * BlockSize;

        int blockCount = (trailerStart + EntryTrailerLength).ToBlockCount();
        var entry = new byte[blockCount * BlockSize];

        EntryMagic.CopyTo(entry, 0);
        BinaryPrimitives.WriteUInt32LittleEndian(entry.AsSpan(EntryMagic.Length), (uint)data.Length);
        data.CopyTo(entry, EntryHeaderLength);

        using (var sha = IncrementalHash.CreateHash(HashAlgorithmName.SHA256))
        {
            if (prevHash is not null)
                sha.AppendData(prevHash.ToArray());
            sha.AppendData(entry, 0, contentLength);
            currentHash = new WormApiEntryHash(sha.GetHashAndReset());
        }

        BinaryPrimitives.WriteUInt32LittleEndian(entry.AsSpan(entry.Length - EntryTrailerLength), (uint)blockCount);
        currentHash.ToArray().CopyTo(entry, entry.Length - WormApiEntryHash.Length);

        return entry;
    }
}
