using System.Threading;
using System.Threading.Tasks;
using CyroRex.GardaVio;

namespace Printing;

/// <summary>
/// Base of the CHDU storages: a subclass reads one block, or the information of one block, at an
/// address of the device's memory.
/// </summary>
internal abstract class ChduStorageBase
{
    protected abstract Task<ChduBlock> ReadBlockAsync2(ChduAddress position, CancellationToken cancellationToken);

    protected abstract Task<ChduBlockInfo> TryReadBlockInfoAsync2(ChduAddress position, CancellationToken cancellationToken);
}
