using System.Threading;
using System.Threading.Tasks;
using BlockStorage;

namespace CollectionExtensions;

/// <summary>
/// A storage device's memory read by entry: the entry that starts at a block, and a known range of
/// blocks.
/// </summary>
internal interface CertificateMemory
{
    Task<LoadResult> ReadEntryAsync(uint address, CancellationToken cancellationToken);

    Task<LoadResult> ReadEntryBlocksAsync(uint address, uint blocksCount, CancellationToken cancellationToken);
}
