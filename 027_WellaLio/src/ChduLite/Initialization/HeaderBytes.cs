using System;

namespace ChduLite.Initialization;

/// <summary>
/// The 4-byte header of a CHDU-SK memory block: the block's index within its entry and the entry's
/// block count, 2 bytes each.
/// </summary>
internal sealed class HeaderBytes
{
    private readonly byte[] data;

    public HeaderBytes(byte[] data)
    {
        this.data = data ?? throw new ArgumentNullException(nameof(data));
    }

    public static explicit operator HeaderBytes(byte[] data) => new HeaderBytes(data);

    public static explicit operator byte[](HeaderBytes header) => header.data;
}
