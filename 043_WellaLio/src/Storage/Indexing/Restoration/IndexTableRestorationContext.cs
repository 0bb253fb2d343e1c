/*
 * Immutable pair of block counts for a restore run, checked once in the constructor.
 */
using System;

namespace WellaLio.Storage.Indexing.Restoration
{
    internal sealed class IndexTableRestorationContext
    {
        /// <summary>
        /// A null index table count skips the check; otherwise, for example, 12 with 10 used blocks
        /// throws.
        /// </summary>
        public IndexTableRestorationContext(uint? indexTableBlocksCount, uint memoryUsedBlocksCount)
        {
            if (indexTableBlocksCount.HasValue == true && indexTableBlocksCount.Value > memoryUsedBlocksCount)
            {
                throw new InvalidOperationException($"Index table blocks count ({indexTableBlocksCount}) could not be greater than memory used blocks count ({memoryUsedBlocksCount})");
            }

            this.IndexTableBlocksCount = indexTableBlocksCount;
            this.MemoryUsedBlocksCount = memoryUsedBlocksCount;
        }


        /// <summary>
        /// Null means the index table block count is unknown.
        /// </summary>
        public uint? IndexTableBlocksCount { get; }

        public uint MemoryUsedBlocksCount { get; }
    }
}
