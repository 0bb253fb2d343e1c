namespace CyroRex.SwissbitWormApi.Core.Extensions;

public static class BlockExtensions
{
    /// <summary>
    /// The number of 512-byte blocks needed to hold the given number of bytes.
    /// </summary>
    public static int ToBlockCount(this int byteCount) => (byteCount + 511) / 512;
}
