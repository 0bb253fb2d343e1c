using System.Threading;
using System.Threading.Tasks;
using App.Printing.Storage;
using BlockStorage;
using Utilities;
using WellaLio;
using WellaLio.Core.Data;

namespace CashRegister;

/// <summary>
/// The memory of a storage device: its model, connection, product and capacity, and the writing of
/// a record's bytes as new blocks.
/// </summary>
internal interface IDeviceMemory
{
    StorageModel Model { get; }

    IConnectionMonitor Connection { get; }

    Task<StorageInfo> GetStorageInfoAsync(CancellationToken cancellationToken);

    Task<SpaceInfo> GetCapacityAsync(CancellationToken cancellationToken);

    Task<MemoryBlock> SaveRecordAsync(byte[] data, CancellationToken cancellationToken);
}
