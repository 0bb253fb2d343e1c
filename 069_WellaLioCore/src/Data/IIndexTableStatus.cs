/*
 * Reports the block counts of the index table and of the storage.
 */
namespace WellaLio.Core.Data
{
    public interface IIndexTableStatus
    {
        uint IndexTableBlocksCount { get; }

        uint StorageBlocksCount { get; }
    }
}
