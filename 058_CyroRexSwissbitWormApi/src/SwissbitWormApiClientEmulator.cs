/*
 * Emulates a WORM card client on top of a seekable stream that is treated as a run of 512-byte
 * blocks. Reads fetch whole blocks at a block address, and writes append a newly built entry at
 * the end of the stream. Each new entry is linked to the hash found in the final bytes of the last
 * block. Memory status takes the used block count from the stream length and finds the last entry
 * by walking records backwards. PIN and protection-policy calls do nothing, and disposal closes
 * the stream only when the emulator owns it.
 */
using System.Buffers.Binary;
using System.IO.Compression;
using System.Linq.Expressions;
using CyroRex.SwissbitWormApi.Core.Extensions;
using CyroRex.SwissbitWormApi.Emulator.Models;

namespace CyroRex.SwissbitWormApi;

public sealed partial class SwissbitWormApiClientEmulator : ISwissBitWormApiClient
{
    /// <summary>
    /// Reported back in memory status; nothing else here reads it.
    /// </summary>
    private readonly uint _serialNumber;
    private readonly Stream _stream;
    /// <summary>
    /// When true, Dispose flushes and disposes _stream; otherwise the caller keeps ownership and
    /// must close it.
    /// </summary>
    private readonly bool _ownsStream;
    /// <summary>
    /// A WormApiAddress counts blocks, so the byte offset of an address is the address times 512.
    /// </summary>
    private const int BlockSize = 512;
    private bool _disposedValue;
    /// <summary>
    /// One lock guards every seek-then-read or seek-then-write sequence, because those steps share
    /// the stream's single position and would corrupt each other if interleaved.
    /// </summary>
    private readonly object _sync = new object();

    public SwissbitWormApiClientEmulator(uint serialNumber, Stream stream, bool ownsStream = false)
    {
        _serialNumber = serialNumber;
        _stream = stream ?? throw new ArgumentNullException(nameof(stream));
        _ownsStream = ownsStream;
        if (!stream.CanRead || !stream.CanWrite || !stream.CanSeek)
        {
            throw new ArgumentException("Stream must be readable, writable and seekable.");
        }

        // An empty stream passes (0 % 512 is 0) and stands for a card with no entries; a partial
        // trailing block is rejected so the block count stays exact.
        if (stream.Length % BlockSize != 0)
        {
            throw new ArgumentException("Stream length must be aligned to 512 bytes.");
        }
    }

    public string GetLibraryVersion()
    {
        return "CyroRex.SwissbitWormApi.Emulator/1.0";
    }

    public IWormApiMemoryStatus GetMemoryStatus()
    {
        ThrowIfDisposed();

        lock (_sync)
        {
            var usedBlocksCount = GetUsedBlocksCount();
            var lastEntryStartAddress = GetLastEntryStartAddress();

            return new WormApiMemoryStatusMock(_serialNumber, usedBlocksCount, lastEntryStartAddress);
        }
    }

    private WormApiAddress? GetLastEntryStartAddress()
    {
        var usedBlocksCount = GetUsedBlocksCount();
        if (usedBlocksCount == 0)
            return null;
        
        // With a 2048-byte stream, four blocks are in use and the backward walk starts at block
        // index 3.
        var lastBlockIndexInUse = usedBlocksCount - 1;

        var recordEnumerator = new WormApiEntryRecordReverseEnumerator(this, (WormApiAddress)lastBlockIndexInUse);
        // If the walk finds no record, there is no entry start to report and null is returned.
        if (!recordEnumerator.MoveNext())
            return null;

        return recordEnumerator.Current.Address;
    }
    
    private int GetUsedBlocksCount()
    {
        // Every byte counts as used, since writes here only append at the end of the stream.
        return (int)(_stream.Length / BlockSize);
    }
    
    public WormApiBlock ReadBlock(WormApiAddress address)
    {
        ThrowIfDisposed();

        lock (_sync)
        {
            // Address 3 maps to byte 1536, so the check below needs a length of at least 2048 for
            // the whole block to exist.
            var addressByte = (long)address * BlockSize;

            if (addressByte + BlockSize > _stream.Length)
                throw new ArgumentOutOfRangeException(nameof(address));

            var buffer = new byte[BlockSize];
            _stream.Seek(addressByte, SeekOrigin.Begin);
            _stream.ReadExactly(buffer, 0, BlockSize);

            return new WormApiBlock(buffer);
        }
    }

    public WormApiBlocks ReadBlocks(WormApiAddress address, int count)
    {
        ThrowIfDisposed();

        if (count <= 0)
            throw new ArgumentOutOfRangeException(nameof(count));

        lock (_sync)
        {
            var addressByte = (long)address * BlockSize;
            // Address 2 with count 3 reads bytes 1024 through 2559, so the stream must be at least
            // 2560 bytes long.
            var byteCount = count * BlockSize;

            if (addressByte + byteCount > _stream.Length)
                throw new ArgumentOutOfRangeException(nameof(address));

            var buffer = new byte[byteCount];
            _stream.Seek(addressByte, SeekOrigin.Begin);
            _stream.ReadExactly(buffer, 0, byteCount);

            return new WormApiBlocks(buffer);
        }
    }

    public WormApiWriteResult WriteData(WormApiWriteRequest writeRequest, WormApiCbcMacKey? cbcMacKey = null)
    {
        ThrowIfDisposed();

        if (writeRequest is null)
            throw new ArgumentNullException(nameof(writeRequest));

        lock (_sync)
        {
            // Reading the previous hash and appending under the same lock keeps the chain intact:
            // no other write can slip in between and link two entries to the same predecessor.
            var prevHash = GetLastEntryHashOrNull();

            // The previous hash is null for the first entry; the new entry's hash comes back
            // through currentHash.
            var dataBytes = BuildEntryBytes(writeRequest, prevHash, out var currentHash);

            _stream.Seek(0, SeekOrigin.End);
            _stream.Write(dataBytes);
            // Flushing before returning makes the appended entry reach the underlying storage
            // before the caller sees the result.
            _stream.Flush();

            return new WormApiWriteResult(currentHash, prevHash);
        }
    }

    private WormApiEntryHash? GetLastEntryHashOrNull()
    {
        // An empty stream means the next entry is the first one and has no predecessor hash.
        if (_stream.Length == 0)
            return null;

        if (_stream.Length < BlockSize)
            throw new InvalidDataException("Corrupted WORM data: Stream length must not be less than one block.");

        // Block should be already aligned to 512
        if (_stream.Length % BlockSize != 0)
            throw new ArgumentException("Corrupted WORM data: Stream length must be aligned to 512 bytes.");


        var lastBlock = new byte[BlockSize];
        _stream.Seek(_stream.Length - BlockSize, SeekOrigin.Begin);
        _stream.ReadExactly(lastBlock, 0, BlockSize);

        // The trailer ends at the block end, so the hash is the last bytes of the block.
        int lastIndex = BlockSize - 1;

        const int hashLength = WormApiEntryHash.Length;

        if (lastIndex < hashLength - 1)
            throw new InvalidDataException("Corrupted WORM data: hash not found in last block.");

        // start equals BlockSize minus hashLength, so the slice covers the final hashLength bytes
        // and ends at byte 511.
        var start = lastIndex - (hashLength - 1);

        // Read hash
        var hashSpan = lastBlock.AsSpan(start, hashLength);
        return new WormApiEntryHash(hashSpan);
    }

    /// <summary>
    /// The emulator keeps no PIN or protection state, so these calls succeed and change nothing.
    /// </summary>
    void ISwissBitWormApiClient.PinLogin(WormApiPin pin) { }
    void ISwissBitWormApiClient.PinLogout() { }
    void ISwissBitWormApiClient.ChangePin(WormApiPin oldPin, WormApiPin newPin) { }
    void ISwissBitWormApiClient.EnableCbcMacProtectionPolicy(WormApiCbcMacKey cbcMacKey,
        WormApiPublicRsaKeyType rsaKeyType, bool fuse) { }
    void ISwissBitWormApiClient.DeleteProtectionPolicies() { }
    void ISwissBitWormApiClient.FuseProtectionPolicies() { }

    private void ThrowIfDisposed()
    {
        if (_disposedValue) throw new ObjectDisposedException(nameof(SwissbitWormApiClientEmulator));
    }

    private void Dispose(bool disposing)
    {
        // The flag makes repeated Dispose calls harmless and makes later API calls throw through
        // ThrowIfDisposed.
        if (!_disposedValue)
        {
            // A stream the emulator does not own stays open for the caller.
            if (disposing && _ownsStream)
            {
                _stream.Flush();
                _stream.Dispose();
            }

            _disposedValue = true;
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
}
