using System.Buffers.Binary;
using System.Collections;

namespace CyroRex.SwissbitWormApi.Emulator.Models;

/// <summary>
/// Walks the entries of an emulated card from the one that ends in the given block back to the
/// first. Each entry ends with its block count and hash, so the start of an entry is found from its
/// last block; the entry layout is described in SwissbitWormApiClientEmulator.Entry.cs.
/// </summary>
public sealed class WormApiEntryRecordReverseEnumerator : IEnumerator<WormApiEntryRecord>
{
    private readonly ISwissBitWormApiClient _client;
    private readonly WormApiAddress _lastBlock;
    private long _nextLastBlock;
    private WormApiEntryRecord? _current;

    public WormApiEntryRecordReverseEnumerator(ISwissBitWormApiClient client, WormApiAddress lastBlock)
    {
        _client = client ?? throw new ArgumentNullException(nameof(client));
        _lastBlock = lastBlock;
        _nextLastBlock = lastBlock;
    }

    public WormApiEntryRecord Current => _current ?? throw new InvalidOperationException("Enumeration has not started or has finished.");

    object IEnumerator.Current => Current;

    public bool MoveNext()
    {
        if (_nextLastBlock < 0)
        {
            _current = null;
            return false;
        }

        var lastBlock = _client.ReadBlock((WormApiAddress)(int)_nextLastBlock).Data;
        // The trailer ends at the block end: the block count, then the hash.
        const int trailerLength = sizeof(uint) + WormApiEntryHash.Length;
        var hash = new WormApiEntryHash(lastBlock.AsSpan(lastBlock.Length - WormApiEntryHash.Length));
        int blockCount = (int)BinaryPrimitives.ReadUInt32LittleEndian(lastBlock.AsSpan(lastBlock.Length - trailerLength, sizeof(uint)));
        long start = _nextLastBlock - blockCount + 1;
        if (blockCount <= 0 || start < 0)
            throw new InvalidDataException("Corrupted WORM data: invalid entry block count.");

        var blocks = _client.ReadBlocks((WormApiAddress)(int)start, blockCount).Data;
        if (!blocks.AsSpan(0, SwissbitWormApiClientEmulator.EntryMagic.Length).SequenceEqual(SwissbitWormApiClientEmulator.EntryMagic))
            throw new InvalidDataException("Corrupted WORM data: entry header not found.");

        int dataLength = (int)BinaryPrimitives.ReadUInt32LittleEndian(blocks.AsSpan(SwissbitWormApiClientEmulator.EntryMagic.Length, sizeof(uint)));
        var data = blocks.AsSpan(SwissbitWormApiClientEmulator.EntryHeaderLength, dataLength).ToArray();

        _current = new WormApiEntryRecord((WormApiAddress)(int)start, blockCount, data, hash);
        _nextLastBlock = start - 1;
        return true;
    }

    public void Reset()
    {
        _nextLastBlock = _lastBlock;
        _current = null;
    }

    public void Dispose()
    {
    }
}
