namespace App.Printing.Storage;

/// <summary>
/// The space of a storage device's memory: its total size, the free space and the offset of the
/// next block to write.
/// </summary>
internal interface SpaceInfo
{
    ulong TotalSizeInBytes { get; }

    ulong AvailableFreeSpaceInBytes { get; }

    uint NextWriteBlockOffset { get; }
}
