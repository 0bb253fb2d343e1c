/*
 * Stores records as a hash-chained, append-only sequence of 512-byte blocks in a seekable stream.
 * Compute reads the trailing 32-byte digest of the last record, builds a new record that embeds it
 * together with a SHA-256 over the record so far, and appends it. GetStatus finds the start of the
 * last record by scanning backwards with AddressRangeEnumerator, which reads through ReadBlock and
 * ReadBlocks. One lock guards every seek with its read or write, because all operations share the
 * stream's single position.
 */
using System.Buffers.Binary;
using System.Security.Cryptography;
using App.Transport;
using CashRegisterCache;
using ChduLite.Initialization;
using Cryptography.Mac.Operations;
using Messages;
using ReceiptMapping;

namespace App.Printing.Storage;

/// <summary>
/// Represents a file-based storage implementation for the WORM (Write Once Read Many) emulator.
/// </summary>
internal sealed class SwissbitVolume : IMacSession, IMacCalculator, IReleaseNotifier, IBlockDevice, IDisposable
{
    /// <summary>
    /// Block size used for every offset and length check; the blockSize constructor argument is
    /// only reported through GetStatus.
    /// </summary>
    private const int BlockSize = 512;

    private readonly uint _blockSize;
    private readonly Stream _stream;
    /// <summary>
    /// When true, Dispose flushes and disposes the stream.
    /// </summary>
    private readonly bool _ownsStream;

    /// <summary>
    /// Serializes stream access, since every read or append is a seek followed by I/O on the shared
    /// position.
    /// </summary>
    private readonly object _lock = new();

    private bool _disposed;

    /// <summary>
    /// Raised by the first Dispose, after the instance is marked disposed.
    /// </summary>
    public event EventHandler? Invalidate;

    public SwissbitVolume(uint blockSize, Stream stream, bool ownsStream = false)
    {
        _blockSize = blockSize;
        _stream = stream ?? throw new ArgumentNullException(nameof(stream));
        _ownsStream = ownsStream;

        if (!stream.CanRead || !stream.CanWrite || !stream.CanSeek)
            throw new ArgumentException(Strings.GetTableString2636());

        // Addresses map to offsets of address times 512, so the length must be a whole number of
        // blocks.
        if (stream.Length % BlockSize != 0)
            throw new ArgumentException(Strings.GetTableString2637());
    }

    public string GetDescription() => Strings.GetTableString2638();

    public IStatusBlock GetStatus()
    {
        ThrowIfDisposed();

        lock (_lock)
        {
            var capacity = GetCapacityInLogicalBlocks();
            var maxUsedAddress = GetMaxUsedAddress();

            return new CardInfo(_blockSize, capacity, maxUsedAddress);
        }
    }

    /// <summary>
    /// The start of the last record: every record is padded to whole blocks and appended, so the
    /// last record ends at the last physical block; its start is searched backwards from there.
    /// Null when no record ends there.
    /// </summary>
    private BlockAddress? GetMaxUsedAddress()
    {
        var capacity = GetCapacityInLogicalBlocks();

        if (capacity == 0)
            return null;

        var lastAddress = capacity - 1;

        // Each candidate start parses one record limited to the last block. The first start found
        // going downward whose record ends exactly at capacity wins. For example, with 5 blocks
        // and a 3-block last record at block 2, the scan returns 2 unless start 4 or 3 already
        // yields a record ending at 5.
        for (var start = lastAddress; start >= 0; start--)
        {
            var enumerator = new AddressRangeEnumerator(this, (BlockAddress)lastAddress, (BlockAddress)start);

            if (enumerator.MoveNext() && enumerator.Current.NextAddress == (BlockAddress)capacity)
                return enumerator.Current.Address;
        }

        return null;
    }

    private int GetCapacityInLogicalBlocks()
    {
        return (int)(_stream.Length / BlockSize);
    }

    public BlockData ReadBlock(BlockAddress address)
    {
        ThrowIfDisposed();

        lock (_lock)
        {
            // Example: address 3 covers bytes 1536 to 2047, so the stream must be at least 2048
            // bytes long.
            var offset = (long)address * BlockSize;

            if (offset + BlockSize > _stream.Length)
                throw new ArgumentOutOfRangeException(Strings.SpecifiedAddressRepresentsNonExistingBlock());

            var memory = new byte[BlockSize];

            _stream.Seek(offset, SeekOrigin.Begin);
            // ReadExactly throws if the stream delivers fewer bytes than requested.
            _stream.ReadExactly(memory, 0, BlockSize);

            return new BlockData(memory);
        }
    }

    public BlockData ReadBlocks(BlockAddress address, int blockCount)
    {
        ThrowIfDisposed();

        if (blockCount <= 0)
            throw new ArgumentOutOfRangeException(nameof(blockCount));

        lock (_lock)
        {
            var offset = (long)address * BlockSize;
            var length = blockCount * BlockSize;

            if (offset + length > _stream.Length)
                throw new ArgumentOutOfRangeException(Strings.SpecifiedAddressRepresentsNonExistingBlock());

            var memory = new byte[length];

            _stream.Seek(offset, SeekOrigin.Begin);
            _stream.ReadExactly(memory, 0, length);

            return new BlockData(memory);
        }
    }

    public MacResult Compute(MacInput data, SymmetricKey? cbcMacKey = null)
    {
        ThrowIfDisposed();

        ArgumentNullException.ThrowIfNull(data);

        lock (_lock)
        {
            // Reading the previous digest and appending happen under one lock, so two calls can't
            // chain to the same predecessor.
            var lastDigest = GetLastDigest();

            var memory = BuildRecord(data, lastDigest, out var digest);

            // Records are appended at the end, and Flush pushes the write to the stream before the
            // result is returned.
            _stream.Seek(0, SeekOrigin.End);
            _stream.Write(memory);
            _stream.Flush();

            // Returns the new digest together with the one it chained to, which is null for the
            // first record.
            return new MacResult(digest, lastDigest);
        }
    }

    private TrailerDigest? GetLastDigest()
    {
        var length = _stream.Length;

        // An empty stream has no predecessor, so the first record carries a zeroed previous-digest
        // field.
        if (length == 0)
            return null;

        if (length < BlockSize)
            throw new InvalidDataException(Strings.GetTableString2639());

        if (length % BlockSize != 0)
            throw new ArgumentException(Strings.GetTableString2640());

        // Two blocks are read when available, so a digest that starts in the second-to-last block
        // is still seen whole.
        var readLength = (length >= 2 * BlockSize ? 2 : 1) * BlockSize;
        var buffer = new byte[readLength];

        _stream.Seek(length - readLength, SeekOrigin.Begin);
        _stream.ReadExactly(buffer, 0, readLength);

        var last = readLength - 1;
        // Trailing zeros are treated as padding. The digest always ends on a 16-byte boundary, so
        // the end is rounded up to keep any zero bytes at the end of the digest itself.
        for (; last >= 0 && buffer[last] == 0; last--)
        {
        }
        // Example: a digest in bytes 48 to 79 that ends in a zero byte stops the scan at 78, and
        // (78 + 16) / 16 * 16 - 1 gives 79 again. An all-zero buffer leaves -1, which stays -1 and
        // fails the check below.
        last = (last + 16) / 16 * 16 - 1;

        var digestLength = 32;

        if (last < digestLength - 1)
            throw new InvalidDataException(Strings.GetTableString2641());

        var offset = last - (digestLength - 1);
        var digest = buffer.AsSpan(offset, digestLength);

        return new TrailerDigest(digest);
    }

    private static byte[] BuildRecord(
        MacInput data,
        TrailerDigest? lastDigest,
        out TrailerDigest digest
    )
    {
        if (data is null)
            throw new ArgumentNullException(Strings.DataCannotBeNull());

        // The array starts zeroed, so the bytes after the digest pad the record out to whole
        // blocks.
        var memory = new byte[RecordFormat.GetBlockCount(data.Length) * 512L];

        var span = memory.AsSpan();

        BinaryPrimitives.WriteUInt32BigEndian(span, (uint)data.Length);
        span = span[4..];
        data.CopyTo(span);
        span = span[data.Length..];

        // Pads the 4-byte length plus the data to a multiple of 16. With 10 data bytes, 14 needs 2
        // padding bytes, the previous digest sits at 16 to 47 and the new digest at 48 to 79. With
        // 12 data bytes the padding is 0.
        var padding = (16 - (4 + data.Length) % 16) % 16;
        span = span[padding..];

        // With no previous digest these 32 bytes stay zero, and they are hashed either way.
        lastDigest?.CopyTo(span);
        span = span[32..];

        var dataAndLastBlockHashEnd = 4 + data.Length + padding + 32;
        var toHash = memory.AsSpan(0, dataAndLastBlockHashEnd);

        Span<byte> currentBlock = stackalloc byte[32];
        // The new digest covers the length, data, padding and previous digest, which links each
        // record to the one before it.
        SHA256.HashData(toHash, currentBlock);

        currentBlock.CopyTo(span);

        digest = new TrailerDigest(currentBlock);

        return memory;
    }

    void IMacSession.Update(ByteBlock block)
    {
    }

    void IMacSession.Reset()
    {
    }

    void IMacSession.UpdateWithIv(ByteBlock block, ByteBlock iv)
    {
    }

    void IMacSession.Finish(SymmetricKey key, App.Transport.PaddingMode padding, bool last)
    {
    }

    void IMacSession.Complete()
    {
    }

    void IMacSession.Clear()
    {
    }

    private void ThrowIfDisposed()
    {
        if (_disposed)
            throw new ObjectDisposedException(Strings.GetTableString2642());
    }

    private void Dispose(bool disposing)
    {
        if (_disposed)
            return;

        // A stream the instance doesn't own stays open for the caller.
        if (disposing && _ownsStream)
        {
            _stream.Flush();
            _stream.Dispose();
        }

        _disposed = true;
        // Invalidate is raised only once, because a second Dispose call returns early.
        Invalidate?.Invoke(this, EventArgs.Empty);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
