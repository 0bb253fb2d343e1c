/*
 * Exercises SwissbitWormApiClientEmulator against an in-memory stream by writing entries and then
 * checking the memory status, the raw blocks and the hash chaining. The second test reads the
 * stream's length to work out which 512-byte block the latest entry began in.
 */
using CyroRex.SwissbitWormApi;
using Xunit;

namespace CyroRex.Devices.Tests;

public class SwissbitWormApiClientEmulatorTests
{
    [Fact]
    public void Entries_are_appended_in_whole_blocks_and_each_chains_to_the_hash_of_the_last()
    {
        using var emulator = new SwissbitWormApiClientEmulator(42, new MemoryStream());

        var first = emulator.WriteData(new WormApiWriteRequest("first"u8.ToArray()));
        var second = emulator.WriteData(new WormApiWriteRequest(new byte[600]));
        var status = emulator.GetMemoryStatus();

        Assert.Null(first.PreviousEntryHash);
        Assert.Equal(first.EntryHash.ToArray(), second.PreviousEntryHash!.ToArray());
        Assert.Equal(42u, status.SerialNumber);
        // One block for the first entry, two for the 600-byte second one.
        Assert.Equal(3, status.UsedBlocksCount);
        // The second entry begins right after the one-block first entry, at block 1.
        Assert.Equal(1u, (uint)status.LastEntryStartAddress!.Value);
        Assert.Equal("first"u8.ToArray(), emulator.ReadBlock(0).Data.AsSpan(8, 5).ToArray());
        // Blocks 0 to 2 are in use, so block 3 is out of range.
        Assert.Throws<ArgumentOutOfRangeException>(() => emulator.ReadBlock(3));
    }

    [Fact]
    public void An_entry_whose_hash_ends_in_a_zero_byte_is_still_chained_to_and_found()
    {
        var stream = new MemoryStream();
        using var emulator = new SwissbitWormApiClientEmulator(42, stream);

        var last = emulator.WriteData(new WormApiWriteRequest("entry"u8.ToArray()));
        // Each write chains to the previous hash, so the hashes differ and the loop keeps writing
        // until one of them ends in a zero byte.
        while (last.EntryHash.ToArray()[^1] != 0)
            last = emulator.WriteData(new WormApiWriteRequest("entry"u8.ToArray()));
        // This is the index of the block where that last one-block entry starts; for example, a
        // 2560-byte stream gives block 4.
        var zeroEndedStart = (int)(stream.Length / 512) - 1;

        var next = emulator.WriteData(new WormApiWriteRequest("next"u8.ToArray()));

        Assert.Equal(last.EntryHash.ToArray(), next.PreviousEntryHash!.ToArray());
        Assert.Equal(zeroEndedStart + 1, (int)(uint)emulator.GetMemoryStatus().LastEntryStartAddress!.Value);
    }
}
