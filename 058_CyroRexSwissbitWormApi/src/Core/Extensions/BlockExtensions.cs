namespace CyroRex.SwissbitWormApi.Core.Extensions;

public static class BlockExtensions
{
    /// <summary>
    /// The index of the last byte that is not 0x00, or -1 when all bytes are zero.
    /// </summary>
    public static int LastNonZeroIndex(this ReadOnlySpan<byte> data)
    {
        int index = data.Length - 1;
        while (index >= 0 && data[index] == 0x00)
            index--;

        return index;
    }

    /// <summary>
    /// The number of 512-byte blocks needed to hold the given number of bytes.
    /// </summary>
    public static int ToBlockCount(this int byteCount) => (byteCount + 511) / 512;
}
