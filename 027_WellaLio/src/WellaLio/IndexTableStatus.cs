/*
 * Immutable holder for two counts fixed at construction: the index-table block count and the
 * storage block count, both exposed read-only.
 */
using WellaLio.Core.Data;
namespace WellaLio;

/// <inheritdoc cref="IIndexTableStatus" />
public sealed class IndexTableStatus : IIndexTableStatus
{
    private readonly uint _indexTableBlocksCount;
    private readonly uint _storageBlocksCount;

    public IndexTableStatus(uint indexTableBlocksCount, uint storageBlocksCount)
    {
        _indexTableBlocksCount = indexTableBlocksCount;
        _storageBlocksCount = storageBlocksCount;
    }

    /// <inheritdoc />
    public uint IndexTableBlocksCount => _indexTableBlocksCount;

    /// <inheritdoc />
    public uint StorageBlocksCount => _storageBlocksCount;
}
