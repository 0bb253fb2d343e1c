/*
 * Carries two block counts, one for the index table and one for the storage, as an immutable value
 * set once in the constructor.
 */
using WellaLio.Core.Services;
using WellaLio.Core.Data;

namespace WellaLio.Infrastructure.Storage.Data
{
    internal sealed class IndexTableStatus : IIndexTableStatus
    {
        public IndexTableStatus(uint indexTableBlocksCount, uint storageBlocksCount)
        {
            IndexTableBlocksCount = indexTableBlocksCount;
            StorageBlocksCount = storageBlocksCount;
        }

        public uint IndexTableBlocksCount { get; }

        public uint StorageBlocksCount { get; }
    }
}
