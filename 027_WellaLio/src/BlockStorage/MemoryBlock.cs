using WellaLio.Core.Data;

namespace BlockStorage;

/// <summary>
/// The outcome of writing a record to a storage device's memory: the entry written and the status
/// of the printer after the write.
/// </summary>
internal interface MemoryBlock
{
    LoadResult Entry { get; }

    PrinterStatus PrinterStatus { get; }
}
