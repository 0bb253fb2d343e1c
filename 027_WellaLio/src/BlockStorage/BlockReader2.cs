/*
 * Reads variable-length entries out of a block store in which each block starts with a 4-byte
 * header holding its index within the entry and the entry's total block count. Derived classes
 * supply raw block access through ReadEntriesAsync and CountBlocksAsync, and the public methods
 * here turn that into entry-level results. ReadEntryAsync starts at a known first block, while
 * ReadChainAsync and FindStructuredAsync start from any block and walk back to the entry's first
 * block. They then hand off to ReadEntryBlocksAsync (whole entry) or ScanSegmentAsync (incremental
 * parse). Every failure path yields an EmptySegment spanning at least one block rather than
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using CollectionExtensions;
using Messages;
using Microsoft.Extensions.Logging;
using Protocol;
using EndOfStreamException = System.IO.EndOfStreamException;

namespace BlockStorage;

/// <summary>
/// Base for block readers; the nested result types let one EmptySegment serve both the LoadResult
/// and BlockCursor paths.
/// </summary>
internal abstract class BlockReader2 : CertificateMemory
{
    private readonly ILogger<BlockReader2> logger;

    public BlockReader2(ILogger<BlockReader2> _Logger)
    {
        // The interpolated name is passed as the exception's parameter name, so a null logger
        // fails construction at once.
        logger = _Logger ?? throw new ArgumentNullException($"{nameof(_Logger)}");
    }

    /// <summary>
    /// Must return blocks starting at the address; callers index up to the requested count without
    /// checking the length. An EndOfStreamException is treated as reading past the end of storage.
    /// </summary>
    protected abstract Task<Block[]> ReadEntriesAsync(BlockAddress _Address, uint _BlocksCount, CancellationToken _CancellationToken);

    /// <summary>
    /// Only consulted after a failed read, to size the EmptySegment that ReadEntryBlocksAsync
    /// returns.
    /// </summary>
    protected abstract Task<uint> CountBlocksAsync(CancellationToken _CancellationToken);

    public async Task<LoadResult> ReadEntryAsync(uint _EntryStartIndex, CancellationToken _CancellationToken)
    {
        Block[] blocks;
        try
        {
            // Only the first block is read here, to learn the entry's length from its header
            // before fetching the rest.
            blocks = await ReadEntriesAsync((BlockAddress)_EntryStartIndex, 1u, _CancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        }
        catch (EndOfStreamException exception)
        {
            logger.LogWarning(exception, "Не определен размер записи, считанной начиная с индекса блока {BlockIndex}. Вероятно, файл сертификации был повреждён.", _EntryStartIndex);
            return new EmptySegment(_EntryStartIndex);
        }
        EntryHeader header = new EntryHeader(blocks[0].Content);
        // A start index that lands mid-entry or on a zero-count header is rejected as a one-block
        // empty segment, not walked back as in ReadChainAsync.
        if (!header.IsFirst() || header.EntryBlocksCount == 0)
        {
            return new EmptySegment(_EntryStartIndex);
        }
        return await ReadEntryBlocksAsync(_EntryStartIndex, header.EntryBlocksCount, _CancellationToken).ConfigureAwait(continueOnCapturedContext: false);
    }

    public async Task<LoadResult> ReadChainAsync(uint _EntryEndIndex, CancellationToken _CancellationToken)
    {
        // Walks backward from any block of an entry to its first block, using each header's
        // in-entry index as the distance to step back.
        BlockAddress address = (BlockAddress)_EntryEndIndex;
        while (true)
        {
            _CancellationToken.ThrowIfCancellationRequested();
            Block[] blocks;
            try
            {
                blocks = await ReadEntriesAsync(address, 1u, _CancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            }
            catch (EndOfStreamException exception)
            {
                logger.LogWarning(exception, "Не определен размер записи, считанной начиная с индекса блока {BlockIndex}, заканчивая блоком {EntryEndIndex}.", address.Value, _EntryEndIndex);
                return new EmptySegment(_EntryEndIndex);
            }
            EntryHeader header = new EntryHeader(blocks[0].Content);
            // A zero count cannot belong to a real entry, so the walk stops instead of trusting
            // the header.
            if (header.EntryBlocksCount == 0)
            {
                return new EmptySegment(_EntryEndIndex);
            }
            if (header.IsFirst())
            {
                return await ReadEntryBlocksAsync((uint)address, header.EntryBlocksCount, _CancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            }
            // Stepping back further than the address would wrap the unsigned value, so such a
            // header ends the walk as empty.
            if ((BlockAddress)(uint)header.EntryBlockIndex > address)
            {
                return new EmptySegment(_EntryEndIndex);
            }
            // Example: at block 17 a header with index 3 moves the walk to block 14, which should
            // be the entry's first block; if it is not, the loop repeats from there.
            address -= (BlockAddress)(uint)header.EntryBlockIndex;
        }
    }

    /// <summary>
    /// Same backward walk as ReadChainAsync, but once the first block is found, it scans
    /// incrementally for a parsable record instead of loading the whole entry.
    /// </summary>
    public async Task<BlockCursor> FindStructuredAsync(uint _EntryEndIndex, CancellationToken _CancellationToken)
    {
        BlockAddress address = (BlockAddress)_EntryEndIndex;
        while (true)
        {
            _CancellationToken.ThrowIfCancellationRequested();
            Block[] blocks;
            try
            {
                blocks = await ReadEntriesAsync(address, 1u, _CancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            }
            catch (EndOfStreamException exception)
            {
                logger.LogWarning(exception, "Не определен размер записи, считанной начиная с индекса блока {BlockIndex}, заканчивая блоком {EntryEndIndex}.", address.Value, _EntryEndIndex);
                return new EmptySegment(_EntryEndIndex);
            }
            EntryHeader header = new EntryHeader(blocks[0].Content);
            if (header.EntryBlocksCount == 0)
            {
                return new EmptySegment(_EntryEndIndex);
            }
            if (header.IsFirst())
            {
                return await ScanSegmentAsync((uint)address, _CancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            }
            if ((BlockAddress)(uint)header.EntryBlockIndex > address)
            {
                return new EmptySegment(_EntryEndIndex);
            }
            address -= (BlockAddress)(uint)header.EntryBlockIndex;
        }
    }

    /// <summary>
    /// Accumulates payload one block at a time and tries to parse after each block, so a record can
    /// be recognised before the rest of the entry is read. It stops at the first block whose
    /// checksum or index is off, at the last block, or on any exception.
    /// </summary>
    public async Task<BlockCursor> ScanSegmentAsync(uint _EntryStartIndex, CancellationToken _CancellationToken)
    {
        uint blockIndex = 0u;
        using MemoryStream stream = new MemoryStream(505);
        while (true)
        {
            try
            {
                Block[] blocks = await ReadEntriesAsync((BlockAddress)(_EntryStartIndex + blockIndex), 1u, _CancellationToken).ConfigureAwait(continueOnCapturedContext: false);
                Block block = blocks[0];
                BlockBytes content = block.Content;
                EntryHeader header = new EntryHeader(content);
                // Only an explicit false from the checksum check rejects the block; the header
                // index must also equal the position counted from the start.
                bool isValid = block.IsCrcValid != false && header.EntryBlockIndex == blockIndex;
                if (!isValid)
                {
                    break;
                }
                if (block.WriteMode != BlockProfile.Structured)
                {
                    // The first non-structured block ends the scan with a header-less cursor;
                    // GetHeader on it throws.
                    return new InvalidResult(isValid, _EntryStartIndex, header.EntryBlocksCount);
                }
                // Skips the 4-byte header and appends only the payload; the stream keeps earlier
                // blocks so each parse attempt sees the whole prefix.
                content.CopyTo(stream, 4, content.Length - 4);
                byte[] data = stream.ToArray();
                if (EntrySource.CanParse(data))
                {
                    ReceiptRecord record = EntrySource.Parse(data).Header;
                    return new ValidResult(isValid, _EntryStartIndex, header.EntryBlocksCount, record);
                }
                // Breaking here skips the increment, so for an unparsable entry the reported count
                // is the last block's index, e.g. 2 for a three-block entry.
                if (header.IsLast())
                {
                    break;
                }
            }
            catch (Exception exception)
            {
                // Every exception, including one from parsing, is logged and ends the scan as an
                // empty segment instead of propagating.
                logger.LogWarning(exception, "Не удалось всесторонне проверить содержимое блока {BlockIndex}. Вероятно, файл сертификации был повреждён.", blockIndex);
                break;
            }
            blockIndex++;
        }
        // SegmentResult rejects zero counts, so a failure on the very first block is reported as
        // one block.
        if (blockIndex == 0)
        {
            blockIndex = 1u;
        }
        return new EmptySegment(_EntryStartIndex, blockIndex);
    }

    /// <summary>
    /// Reads all blocks of an entry in one call and checks that each block's header agrees with its
    /// position and with the expected total. It returns a structured segment when every block is
    /// structured, a raw one otherwise, or an empty one covering the blocks that passed.
    /// </summary>
    public async Task<LoadResult> ReadEntryBlocksAsync(uint _EntryStartIndex, uint _EntryBlocksCount, CancellationToken _CancellationToken)
    {
        if (_EntryBlocksCount == 0)
        {
            throw new ArgumentNullException($"{nameof(_EntryBlocksCount)}");
        }
        // Sizes the stream up front; the multiplication is done in int.
        int capacity = 505 * (int)_EntryBlocksCount;
        bool isValid = true;
        // Both flags start true and are only ever cleared, so one bad block decides the outcome
        // for the whole entry.
        bool isStructured = true;
        uint blockIndex = 0u;
        using MemoryStream stream = new MemoryStream(capacity);
        Block[] blocks;
        try
        {
            blocks = await ReadEntriesAsync((BlockAddress)_EntryStartIndex, _EntryBlocksCount, _CancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        }
        catch (EndOfStreamException exception)
        {
            uint totalBlocks = await CountBlocksAsync(_CancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            // Clamps the empty span to what storage actually holds. Example: with 100 blocks,
            // start 98 and count 5, available is 2 and the span is 2. With start 120, available is
            // 0, raised to 1.
            uint availableBlocks = _EntryStartIndex < totalBlocks ? totalBlocks - _EntryStartIndex : 0u;
            uint blocksCount = Math.Min(_EntryBlocksCount, Math.Max(availableBlocks, 1u));
            logger.LogWarning(exception, "Указанный диапазон блоков ({EntryStartIndex}, {EntryEndIndex}) не содержит полную запись, начинающуюся с индекса блока {BlockIndex}.", _EntryStartIndex, availableBlocks, _EntryBlocksCount);
            return new EmptySegment(_EntryStartIndex, blocksCount);
        }
        while (blockIndex < _EntryBlocksCount)
        {
            try
            {
                Block block = blocks[(int)blockIndex];
                BlockBytes content = block.Content;
                EntryHeader header = new EntryHeader(content);
                // Updated before the validity check, so the structured flag also reflects the
                // block that ends the loop.
                isStructured &= block.WriteMode == BlockProfile.Structured;
                // Each block must pass the checksum, sit at its expected index and repeat the same
                // total count; any mismatch sticks because of the and-assignment.
                isValid &= block.IsCrcValid != false && header.EntryBlockIndex == blockIndex && header.EntryBlocksCount == _EntryBlocksCount;
                if (!isValid)
                {
                    break;
                }
                // Only the payload after the 4-byte header is kept, so the returned data is the
                // concatenated payloads.
                content.CopyTo(stream, 4, content.Length - 4);
            }
            catch (Exception exception)
            {
                logger.LogWarning(exception, "Не удалось получить часть геометрического содержимого из блока {BlockIndex}, указанного в сертификате блока {EntryEndIndex}.", blockIndex, _EntryBlocksCount);
                isValid = false;
                break;
            }
            blockIndex++;
        }
        // Reaching here with isValid true means every requested block was checked and copied.
        if (isValid)
        {
            byte[] data = stream.ToArray();
            if (!isStructured)
            {
                return new RawSegment(_EntryStartIndex, _EntryBlocksCount, data);
            }
            // EntrySource.Parse runs on the full payload here, unlike the incremental attempts in
            // ScanSegmentAsync.
            return new StructuredSegment(_EntryStartIndex, _EntryBlocksCount, data, EntrySource.Parse(data));
        }
        // blockIndex counts the blocks that passed before the failure; zero becomes one to satisfy
        // SegmentResult.
        if (blockIndex == 0)
        {
            blockIndex = 1u;
        }
        return new EmptySegment(_EntryStartIndex, blockIndex);
    }

    /// <summary>
    /// The 4-byte prefix of every block: two 16-bit values in BitConverter's platform byte order,
    /// the block's index within its entry followed by the entry's block count.
    /// </summary>
    protected sealed class EntryHeader
    {
        public const int HeaderSize = 4;

        private readonly ushort entryBlockIndex;

        private readonly ushort entryBlocksCount;

        public EntryHeader(BlockBytes _Content)
        {
            if (_Content == null)
            {
                throw new ArgumentNullException(nameof(_Content));
            }
            if (_Content.Length < HeaderSize)
            {
                throw new ArgumentException(Strings.GetHeaderLengthMessage(), nameof(_Content));
            }
            // Bytes 0–1 give the in-entry index and bytes 2–3 the total count; WriteTo lays them
            // out the same way.
            entryBlockIndex = BitConverter.ToUInt16(new byte[] { _Content[0], _Content[1] }, 0);
            entryBlocksCount = BitConverter.ToUInt16(new byte[] { _Content[2], _Content[3] }, 0);
        }

        public EntryHeader(ushort _EntryBlockIndex, ushort _EntryBlocksCount)
        {
            // Rejects an index above the count and a zero count; an index equal to the count still
            // passes.
            if (_EntryBlockIndex > _EntryBlocksCount)
            {
                throw new ArgumentOutOfRangeException(nameof(_EntryBlockIndex), Strings.GetEntryBlockIndexRangeMessage());
            }
            if (_EntryBlocksCount == 0)
            {
                throw new ArgumentOutOfRangeException(nameof(_EntryBlocksCount), Strings.GetEntryBlocksCountRangeMessage());
            }
            entryBlockIndex = _EntryBlockIndex;
            entryBlocksCount = _EntryBlocksCount;
        }

        public ushort EntryBlockIndex => entryBlockIndex;

        public ushort EntryBlocksCount => entryBlocksCount;

        public bool IsFirst()
        {
            return EntryBlockIndex == 0;
        }

        public bool IsLast()
        {
            // Computed in int, so the addition cannot wrap at the ushort maximum.
            return EntryBlockIndex + 1 == EntryBlocksCount;
        }

        /// <summary>
        /// Writes the header into an existing array at the offset, index first and count two bytes
        /// later, mirroring the parsing constructor.
        /// </summary>
        public void WriteTo(Array _Target, uint _Offset)
        {
            if (_Target == null)
            {
                throw new ArgumentNullException(nameof(_Target));
            }
            byte[] indexBytes = BitConverter.GetBytes(EntryBlockIndex);
            byte[] countBytes = BitConverter.GetBytes(EntryBlocksCount);
            Array.Copy(indexBytes, 0L, _Target, _Offset, 2L);
            Array.Copy(countBytes, 0L, _Target, _Offset + 2u, 2L);
        }
    }

    /// <summary>
    /// BlockCursor produced only by ScanSegmentAsync; it records position and length of a scanned
    /// entry and, when a record was parsed, its header.
    /// </summary>
    private abstract class ResultBase : BlockCursor
    {
        private readonly bool isStructured;

        private readonly bool isValid;

        private readonly uint address;

        private readonly uint blocksCount;

        public abstract ReceiptRecord GetHeader();

        public ResultBase(bool _IsStructured, bool _IsValid, uint _Address, uint _BlocksCount)
        {
            isStructured = _IsStructured;
            isValid = _IsValid;
            address = _Address;
            blocksCount = _BlocksCount;
            // The fields are assigned first, but a zero count still throws, so no cursor can span
            // zero blocks.
            if (_BlocksCount == 0u)
            {
                throw new ArgumentOutOfRangeException(nameof(_BlocksCount));
            }
        }

        public bool IsStructured => isStructured;

        public bool IsValid => isValid;

        public uint Address => address;

        public uint BlocksCount => blocksCount;
    }

    /// <summary>
    /// Returned once a parse succeeded during scanning; it carries the parsed record and is always
    /// marked structured.
    /// </summary>
    private sealed class ValidResult : ResultBase
    {
        private readonly ReceiptRecord header;

        public ValidResult(bool _IsValid, uint _Address, uint _BlocksCount, ReceiptRecord _Header)
            : base(true, _IsValid, _Address, _BlocksCount)
        {
            header = _Header ?? throw new ArgumentNullException(nameof(_Header));
        }

        public override ReceiptRecord GetHeader()
        {
            return header;
        }
    }

    /// <summary>
    /// Returned when a non-structured block is met; it has no record, so GetHeader throws.
    /// </summary>
    private sealed class InvalidResult : ResultBase
    {
        public InvalidResult(bool _IsValid, uint _Address, uint _BlocksCount)
            : base(false, _IsValid, _Address, _BlocksCount)
        {
        }

        public override ReceiptRecord GetHeader()
        {
            throw new InvalidOperationException(Strings.GetTableString2626());
        }
    }

    /// <summary>
    /// Implements both result interfaces so the same empty result can come back from the LoadResult
    /// and the BlockCursor methods; a zero block count is rejected.
    /// </summary>
    protected abstract class SegmentResult : LoadResult, BlockCursor
    {
        private readonly uint address;

        private readonly uint blocksCount;

        public abstract bool IsValid { get; }

        public abstract bool IsStructured { get; }

        public abstract EntrySource GetStructured();

        public abstract IReadOnlyList<byte> GetData();

        public SegmentResult(uint _Address, uint _BlocksCount)
        {
            address = _Address;
            blocksCount = _BlocksCount;
            if (_BlocksCount == 0u)
            {
                throw new ArgumentOutOfRangeException(nameof(_BlocksCount));
            }
        }

        public uint Address => address;

        public uint BlocksCount => blocksCount;

        /// <summary>
        /// Goes through GetStructured, so it throws for raw and empty segments.
        /// </summary>
        public ReceiptRecord GetHeader()
        {
            return GetStructured().Header;
        }
    }

    /// <summary>
    /// Holds the concatenated payload of an entry whose blocks all passed validation, hence always
    /// valid.
    /// </summary>
    protected abstract class DataSegment : SegmentResult
    {
        private readonly byte[] data;

        public DataSegment(uint _Address, uint _BlocksCount, byte[] _Data)
            : base(_Address, _BlocksCount)
        {
            data = _Data ?? throw new ArgumentNullException(nameof(_Data));
        }

        protected byte[] Data => data;

        public override bool IsValid => true;

        public override IReadOnlyList<byte> GetData()
        {
            // Returns the stored array itself, not a copy.
            return Data;
        }
    }

    /// <summary>
    /// Pairs the payload with its parsed form from EntrySource.Parse.
    /// </summary>
    protected sealed class StructuredSegment : DataSegment
    {
        private readonly EntrySource structuredBlock;

        public StructuredSegment(uint _Address, uint _BlocksCount, byte[] _Data, EntrySource _StructuredBlock)
            : base(_Address, _BlocksCount, _Data)
        {
            structuredBlock = _StructuredBlock ?? throw new ArgumentNullException(nameof(_StructuredBlock));
        }

        public override bool IsStructured => true;

        public override EntrySource GetStructured()
        {
            return structuredBlock;
        }
    }

    /// <summary>
    /// Used when at least one block was not written in structured mode; the data is available but
    /// no parsed form exists.
    /// </summary>
    protected sealed class RawSegment : DataSegment
    {
        public RawSegment(uint _Address, uint _BlocksCount, byte[] _Data)
            : base(_Address, _BlocksCount, _Data)
        {
        }

        public override bool IsStructured => false;

        public override EntrySource GetStructured()
        {
            throw new InvalidOperationException(Strings.GetTableString2626());
        }
    }

    /// <summary>
    /// Marks a span that could not be read as an entry; it carries only address and length, and
    /// both data accessors throw.
    /// </summary>
    protected sealed class EmptySegment : SegmentResult
    {
        /// <summary>
        /// Defaults to a span of one block, used when the entry's length could not be determined.
        /// </summary>
        public EmptySegment(uint _Address)
            : this(_Address, 1u)
        {
        }

        public EmptySegment(uint _Address, uint _BlocksCount)
            : base(_Address, _BlocksCount)
        {
        }

        public override bool IsValid => false;

        public override bool IsStructured => false;

        public override EntrySource GetStructured()
        {
            throw new InvalidOperationException(Strings.GetTableString2626());
        }

        public override IReadOnlyList<byte> GetData()
        {
            throw new InvalidOperationException(Strings.GetTableString2627());
        }
    }
}
