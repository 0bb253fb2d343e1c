// Stand-in for the raw memory block of the CHDU Lite device library, which isn't available here (see
// DeviceClient): the library holds the block's 508-byte layout (its data, write mode and CRC), which no
// file of this project describes, so a raw block can be neither read nor written here.
using System;
using Messages;
using Protocol;

namespace BlockStorage;

/// <summary>
/// One 508-byte block of CHDU Lite memory: its data (the 4-byte entry header and the payload), the
/// mode it was written in and whether its CRC held (null when unknown).
/// </summary>
internal sealed class Block
{
    private Block()
    {
    }

    public BlockBytes Content { get; }

    public bool? IsCrcValid { get; }

    public BlockProfile WriteMode { get; }

    /// <summary>Reads a block from its 508 raw bytes.</summary>
    public static Block A(byte[] data) =>
        throw new NotSupportedException("The CHDU Lite block format belongs to the CHDU Lite device library, which is not available.");

    /// <summary>The block's raw bytes.</summary>
    public byte[] ToBytes() =>
        throw new NotSupportedException("The CHDU Lite block format belongs to the CHDU Lite device library, which is not available.");
}
