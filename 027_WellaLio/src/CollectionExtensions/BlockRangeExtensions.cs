/*
 * Gives the boundaries of a loaded block range: the end address is exclusive and the last address
 * is inclusive, so Address 10 with 3 blocks gives 13 and 12.
 */
using BlockStorage;

namespace CollectionExtensions
{
    internal static class BlockRangeExtensions
    {
        public static uint GetEndAddress(this LoadResult range)
        {
            return range.Address + range.BlocksCount;
        }

        public static uint GetLastAddress(this LoadResult range)
        {
            return range.Address + range.BlocksCount - 1;
        }
    }
}
