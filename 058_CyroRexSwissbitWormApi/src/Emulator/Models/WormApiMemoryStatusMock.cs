namespace CyroRex.SwissbitWormApi.Emulator.Models;

/// <summary>
/// The memory status the emulator reports. The card identification is that of the
/// cFAST-Ultra-64GB card, the model the emulator stands for.
/// </summary>
public sealed class WormApiMemoryStatusMock : IWormApiMemoryStatus
{
    private static readonly WormApiCardId EmulatedCardId = new("RKSV", 0x5D, "cFAST-Ultra-64GB", new Version(1, 0));

    public WormApiMemoryStatusMock(uint serialNumber, int usedBlocksCount, WormApiAddress? lastEntryStartAddress)
    {
        SerialNumber = serialNumber;
        UsedBlocksCount = usedBlocksCount;
        LastEntryStartAddress = lastEntryStartAddress;
    }

    public uint SerialNumber { get; }

    public int UsedBlocksCount { get; }

    public WormApiAddress? LastEntryStartAddress { get; }

    public string CustomizationIdentifier => "EET";

    public WormApiCardId CardId => EmulatedCardId;
}
