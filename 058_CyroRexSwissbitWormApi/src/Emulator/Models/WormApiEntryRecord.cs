namespace CyroRex.SwissbitWormApi.Emulator.Models;

/// <summary>
/// One entry found on the emulated card: the block it starts at, how many blocks it covers, its
/// data and its hash.
/// </summary>
public sealed record WormApiEntryRecord(WormApiAddress Address, int BlockCount, byte[] Data, WormApiEntryHash Hash);
