using System;
using System.IO;

namespace Messages;

/// <summary>
/// The data bytes of one memory block; a subclass gives the block's bytes as they are written to
/// the device.
/// </summary>
internal abstract class BlockBytes
{
    private readonly byte[] data;

    protected BlockBytes(byte[] data)
    {
        this.data = data ?? throw new ArgumentNullException(nameof(data));
    }

    /// <summary>The count of data bytes.</summary>
    public int Length => data.Length;

    public byte this[int index] => data[index];

    /// <summary>Copies count data bytes, from the first one, into destination at destinationIndex.</summary>
    public void CopyTo(byte[] destination, int destinationIndex, int count) => Array.Copy(data, 0, destination, destinationIndex, count);

    /// <summary>Writes count data bytes, from the one at offset, to the stream.</summary>
    public void CopyTo(Stream destination, int offset, int count) => destination.Write(data, offset, count);

    internal abstract byte[] ToBytes();
}
