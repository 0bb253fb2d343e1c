/*
 * Two small helpers for conflict resolution. The first is a progress sink that ignores every
 * report, for callers that must pass an IProgress but want no updates. The second is an immutable
 * pair of block counts whose consistency is checked once, at construction.
 */
using System;
using System.Collections.Concurrent;

using WellaLio;

namespace ConflictResolution
{
    internal class DiscardingProgress<T> : IProgress<T>
    {
        public void Report(T value)
        {
        }
    }

    internal sealed class BlockUsage
    {
        private readonly System.Nullable<System.UInt32> indexTableBlocksCount;
        public BlockUsage(System.Nullable<System.UInt32> indexTableBlocksCount, uint memoryUsedBlocksCount)
        {
            // A missing index table count skips the check. Otherwise it must not exceed the used
            // count: 4 against 10 passes, 10 against 10 passes, and 12 against 10 throws.
            if (indexTableBlocksCount.HasValue && (indexTableBlocksCount.Value > memoryUsedBlocksCount))
            {
                throw new InvalidOperationException($"{Messages.Strings.Ob()}{indexTableBlocksCount}{Messages.Strings.OC()}{memoryUsedBlocksCount}{Messages.Strings.Fv()}");
            }
            this.indexTableBlocksCount = indexTableBlocksCount;
            this.memoryUsedBlocksCount = memoryUsedBlocksCount;
        }
        
        public System.Nullable<System.UInt32> IndexTableBlocksCount
        {
            get
            {
                return this.indexTableBlocksCount;
            }
        }
        
        private readonly uint memoryUsedBlocksCount;
        public uint MemoryUsedBlocksCount
        {
            get
            {
                return this.memoryUsedBlocksCount;
            }
        }
    }
}
