// Stand-in for the status reply of the CHDU Lite device library, which isn't available here (see
// BlockStorage.DeviceClient): only the members this project reads. The stand-in client never answers,
// so no reply is made.
namespace CollectionExtensions;

/// <summary>
/// The CHDU Lite status: firmware version, serial number, the storage's fill (in 508-byte blocks)
/// and lock, and the attached printer's state (a flag is null when the device does not report it).
/// </summary>
internal sealed class CommandResponse
{
    private const ulong BlockSize = 508;

    private CommandResponse()
    {
    }

    public string VersionString { get; }

    public string SerialNumber { get; }

    public bool IsReadOnly { get; }

    public bool IsPrinterReady { get; }

    public bool? IsPrinterInitializationInvalid { get; }

    public bool? IsPrinterInErrorState { get; }

    public bool? IsPrinterPaperCoverOpen { get; }

    public bool? IsPrinterPaperLow { get; }

    public bool? IsPrinterPaperEmpty { get; }

    private uint NextWriteBlockOffset { get; }

    private uint TotalBlocksCount { get; }

    public uint FreeBlocksCount => TotalBlocksCount - NextWriteBlockOffset;

    public uint GetNextWriteBlockOffset() => NextWriteBlockOffset;

    public uint GetTotalBlocksCount() => TotalBlocksCount;

    public ulong GetTotalSizeInBytes() => TotalBlocksCount * BlockSize;

    public ulong GetUsedSizeInBytes() => NextWriteBlockOffset * BlockSize;

    public ulong GetAvailableFreeSpaceInBytes() => GetTotalSizeInBytes() - GetUsedSizeInBytes();
}
