using System.Threading;
using System.Threading.Tasks;
using App.Printing.Storage;

namespace BlockStorage;

/// <summary>
/// A storage device's memory read entry by entry from its end: the walk itself, the entry that ends
/// at a block, and the memory's capacity with the next write offset.
/// </summary>
internal interface MemoryBlockReader
{
    BlockEnumerator CreateSession();

    Task<BlockCursor> FindStructuredAsync(uint address, CancellationToken cancellationToken);

    Task<SpaceInfo> GetCapacityAsync(CancellationToken cancellationToken);
}
