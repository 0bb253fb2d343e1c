/*
 * Reads entries that span runs of consecutive storage blocks. A subclass supplies two primitives:
 * a header-only read and a full block read. Each block's data starts with two 16-bit values: the
 * block's position inside its entry and the entry's total block count. ReadEntryAsync and
 * FindEntryAsync locate an entry's first block and pass it to ReadEntryBlocksAsync, which joins
 * every payload. FindStructuredAsync instead passes it to ReadStructuredAsync, which reads only
 * until the record header can be parsed. Each outcome comes back as an immutable result object: a
 * full payload (parsed or raw), a header-only cursor, or a missing-block marker that carries an
 * address and a block count.
 */
using CashRegisterCache;
using ChduLite.Initialization;
using CollectionExtensions;
using Messages;
using Microsoft.Extensions.Logging;
using Protocol;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using App.Transport;

#nullable enable

namespace BlockStorage
{
    internal abstract class BlockReader : CertificateMemory
    {

        /// <summary>
        /// Reads just the header of the block at index; the callers here use only HasError and the
        /// data from which EntryHeader takes its two fields.
        /// </summary>
        protected abstract Task<DataResponse> ReadHeaderAsync(BlockIndex index, CancellationToken cancellationToken);

        /// <summary>
        /// Reads a whole block; the callers use its header, its Type to decide whether the entry is
        /// structured, and its payload bytes.
        /// </summary>
        protected abstract Task<PayloadResponse> ReadBlockAsync(BlockIndex index, CancellationToken cancellationToken);

        protected ILogger<BlockReader> Logger { get; }

        protected BlockReader(ILogger<BlockReader> logger)
        {
            Logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// Position of one block within its entry, read from the header data of a block response.
        /// </summary>
        private sealed class EntryHeader
        {

            public ushort EntryBlockIndex { get; }

            public ushort EntryBlocksCount { get; }

            public EntryHeader(DataResponse response) : this(getCommandData(response)) { }

            public EntryHeader(HeaderBytes data)
            {
                if (data == null) { throw new ArgumentNullException(nameof(data)); }
                // Bytes 0–1 of the header data hold the block's index within its entry; bytes 2–3
                // hold the entry's block count.
                EntryBlockIndex = BitConverter.ToUInt16((byte[])data, 0x0000);
                EntryBlocksCount = BitConverter.ToUInt16((byte[])data, 0x0002);
            }

            private static HeaderBytes getCommandData(DataResponse response)
            {
                if (response == null) { throw new ArgumentNullException(nameof(response)); }
                return response.GetDataIndex();
            }

            public bool IsFirst() => EntryBlockIndex == 0x0000;

            /// <summary>
            /// True for the final block, e.g. index 4 in an entry of 5 blocks.
            /// </summary>
            public bool IsLast() => EntryBlockIndex + 1 == EntryBlocksCount;
        }

        /// <summary>
        /// Result of ReadStructuredAsync: an address and a block count, plus the parsed record
        /// header when the entry is structured; it does not keep the payload.
        /// </summary>
        private abstract class BlockResultBase : BlockCursor
        {

            public abstract ReceiptRecord GetHeader();

            public BlockResultBase(bool isStructured, bool isValid, uint address, uint blocksCount)
            {
                IsStructured = isStructured;
                IsValid = isValid;
                Address = address;
                BlocksCount = blocksCount;
                // The fields are assigned before this check, but the throw still prevents any
                // zero-length cursor from being created.
                if (blocksCount == 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(blocksCount));
                }
            }

            public bool IsStructured { get; }

            public bool IsValid { get; }

            public uint Address { get; }

            public uint BlocksCount { get; }
        }

        private sealed class StructuredBlockResult : BlockResultBase
        {

            private readonly ReceiptRecord _header;

            public StructuredBlockResult(bool isValid, uint address, uint blocksCount, ReceiptRecord header) : base(true, isValid, address, blocksCount)
            {
                _header = header ?? throw new ArgumentNullException(nameof(header));
            }

            public override ReceiptRecord GetHeader()
            {
                return _header;
            }
        }

        private sealed class UnstructuredBlockResult : BlockResultBase
        {

            public UnstructuredBlockResult(bool isValid, uint address, uint blocksCount) : base(false, isValid, address, blocksCount)
            {
            }

            public override ReceiptRecord GetHeader()
            {
                // An entry read as unstructured has no record header to return, so the call is
                // rejected instead of returning null.
                throw new InvalidOperationException(Strings.GetTableString2626());
            }
        }

        /// <summary>
        /// Result of a full entry read, shared by the payload results and the missing-block marker;
        /// because it also implements BlockCursor, MissingBlockResult can be returned by the
        /// cursor-based methods too.
        /// </summary>
        protected abstract class BlockResult : LoadResult, BlockCursor
        {

            private readonly uint _Address;

            private readonly uint _BlocksCount;

            public abstract bool IsValid
            {
                get;
            }

            public abstract bool IsStructured
            {
                get;
            }

            public abstract EntrySource GetStructured();

            public abstract IReadOnlyList<byte> GetData();

            public BlockResult(uint address, uint blocksCount)
            {
                _Address = address;
                _BlocksCount = blocksCount;
                if (blocksCount == 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(blocksCount));
                }
            }

            public uint Address
            {
                get
                {
                    return _Address;
                }
            }
            public uint BlocksCount
            {
                get
                {
                    return _BlocksCount;
                }
            }

            /// <summary>
            /// Goes through GetStructured, so it throws for raw and missing results just as
            /// GetStructured does.
            /// </summary>
            public ReceiptRecord GetHeader()
            {
                return this.GetStructured().Header;
            }
        }

        protected abstract class DataBlockResult : BlockResult
        {

            private readonly byte[] _Data;

            public DataBlockResult(uint address, uint blocksCount, byte[] data) : base(address, blocksCount)
            {
                _Data = data ?? throw new ArgumentNullException(nameof(data));
            }

            protected byte[] Data
            {
                get
                {
                    return _Data;
                }
            }
            /// <summary>
            /// Every data result is valid; failed reads produce MissingBlockResult instead.
            /// </summary>
            public override bool IsValid
            {
                get
                {
                    return true;
                }
            }
            public override IReadOnlyList<byte> GetData()
            {
                return Data;
            }
        }

        protected sealed class StructuredDataResult : DataBlockResult
        {

            private readonly EntrySource _PLU;

            public StructuredDataResult(uint address, uint blocksCount, byte[] data, EntrySource PLU) : base(address, blocksCount, data)
            {
                _PLU = PLU ?? throw new ArgumentNullException(nameof(PLU));
            }

            public override bool IsStructured
            {
                get
                {
                    return true;
                }
            }
            public override EntrySource GetStructured()
            {
                return _PLU;
            }
        }

        protected sealed class RawDataResult : DataBlockResult
        {

            public RawDataResult(uint address, uint blocksCount, byte[] data) : base(address, blocksCount, data)
            {
            }

            public override bool IsStructured
            {
                get
                {
                    return false;
                }
            }
            public override EntrySource GetStructured()
            {
                throw new InvalidOperationException(Strings.GetTableString2626());
            }
        }

        /// <summary>
        /// Marks an address that could not be read as an entry; the block count says how far the
        /// reading got, and it is never zero because the base constructor rejects zero.
        /// </summary>
        protected sealed class MissingBlockResult : BlockResult
        {
            /// <summary>
            /// Used when the failure happens before any block count is known, so it defaults to a
            /// single block.
            /// </summary>
            public MissingBlockResult(uint address) : this(address, 0x00000001)
            {
            }
            public MissingBlockResult(uint address, uint blocksCount) : base(address, blocksCount)
            {
            }

            public override bool IsValid
            {
                get
                {
                    return false;
                }
            }
            public override bool IsStructured
            {
                get
                {
                    return false;
                }
            }
            public override EntrySource GetStructured()
            {
                throw new InvalidOperationException(Strings.GetTableString2626());
            }
            public override IReadOnlyList<byte> GetData()
            {
                throw new InvalidOperationException(Strings.GetTableString2627());
            }
        }

        /// <summary>
        /// Reads the entire entry that starts at address; it does not search backwards, so an
        /// address inside an entry gives a missing result.
        /// </summary>
        public async Task<LoadResult> ReadEntryAsync(uint address, CancellationToken cancellationToken)
        {
            DataResponse _response = await ReadHeaderAsync((BlockIndex)address, cancellationToken).ConfigureAwait(false);

            // A failed header read is reported as a missing entry rather than as an exception.
            if (_response.HasError)
            {
                return new MissingBlockResult(address);
            }

            EntryHeader _results = new EntryHeader(_response);

            // Only the first block of an entry that reports a non-zero count leads to a full read.
            if (_results.IsFirst() && _results.EntryBlocksCount > 0)
            {
                return await ReadEntryBlocksAsync(address, (uint)_results.EntryBlocksCount, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                return new MissingBlockResult(address);
            }
        }

        /// <summary>
        /// Reads blocksCount consecutive blocks starting at address and concatenates their payloads
        /// in order. Any read failure or header mismatch stops the loop and produces a missing
        /// result. If every block's Type is Data, the bytes are parsed into an EntrySource;
        /// otherwise they are returned as raw data.
        /// </summary>
        public async Task<LoadResult> ReadEntryBlocksAsync(uint address, uint blocksCount, CancellationToken cancellationToken)
        {
            if (blocksCount == 0)
            {
                throw new ArgumentOutOfRangeException(nameof(blocksCount), 0, "");
            }

            // Pre-sizes the stream at 500 bytes per block, e.g. 4 blocks give 2000 bytes; the
            // stream still grows if the payloads are larger.
            int _capacity = 0x000001F4 * (int)blocksCount;
            bool _isValid = true;
            bool _isStructured = true;
            byte[] _data;
            using (MemoryStream _stream = new MemoryStream(_capacity))
            {
                uint _entryBlockIndex = 0x00000000;
                while (_entryBlockIndex < blocksCount)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    BlockIndex _segmentAddress = (BlockIndex)(address + _entryBlockIndex);

                    PayloadResponse _response;
                    try
                    {
                        _response = await ReadBlockAsync(_segmentAddress, cancellationToken).ConfigureAwait(false);
                    }
                    catch (Exception exception)
                    {
                        // A thrown read is logged and treated like an error response, so the
                        // caller receives a missing result and not an exception.
                        Logger.LogError(exception, "Failed to read the PLU '{0}' entry-block", _segmentAddress.ToString());

                        _isValid = false;

                        break;
                    }

                    if (((DataResponse)_response).HasError)
                    {
                        _isValid = false;

                        break;
                    }

                    EntryHeader _results = new EntryHeader((DataResponse)_response);

                    // Each block must report its own position and the same total as the first
                    // block; e.g. if block address+2 reports index 0, it belongs to another entry
                    // and reading stops.
                    _isValid = _isValid && _results.EntryBlockIndex == _entryBlockIndex && _results.EntryBlocksCount == blocksCount;
                    if (!_isValid)
                    {
                        break;
                    }

                    // A single block whose Type is not Data makes the whole entry raw, even when
                    // the other blocks are Data.
                    _isStructured = _isStructured && _response.Type == BlockKind.Data;

                    BlockPayload _data1 = _response.GetData();
                    int _count = Convert.ToInt32(_data1.Length);
                    _stream.Write((byte[])_data1, 0x00000000, _count);
                    _entryBlockIndex++;
                }
                if (_isValid)
                {
                    _data = _stream.ToArray();
                    LoadResult _entry;
                    if (!_isStructured)
                    {
                        _entry = new RawDataResult(address, blocksCount, _data);
                        return _entry;
                    }
                    else
                    {
                        // Parsing happens only after all blocks have been joined, because a
                        // structured entry is parsed from its complete byte sequence.
                        _entry = new StructuredDataResult(address, blocksCount, _data, EntrySource.Parse(_data));
                        return _entry;
                    }
                }
                else
                {
                    // The count is the number of blocks read successfully, e.g. a failure at the
                    // third block gives 2; a failure at the first block is raised to 1, because
                    // zero is rejected.
                    if (_entryBlockIndex == 0x00000000)
                    {
                        _entryBlockIndex = 0x00000001;
                    }
                    return new MissingBlockResult(address, _entryBlockIndex);
                }
            }
        }

        /// <summary>
        /// Reads blocks from address only until the accumulated Data payload can be parsed, and
        /// returns the record header without keeping the payload. The loop stops with a missing
        /// result if a read fails, a block's index does not match its expected position, or the
        /// last block is reached with nothing parseable.
        /// </summary>
        public async Task<BlockCursor> ReadStructuredAsync(uint address, CancellationToken cancellationToken)
        {
            int _capacity = 500;
            uint _entryBlockIndex = 0x00000000;
            using (MemoryStream _stream = new MemoryStream(_capacity))
            {
                while (true)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    BlockIndex _segmentAddress = (BlockIndex)(address + _entryBlockIndex);

                    PayloadResponse _response;
                    try
                    {
                        _response = await ReadBlockAsync(_segmentAddress, cancellationToken).ConfigureAwait(false);
                    }
                    catch (Exception exception)
                    {
                        Logger.LogError(exception, "Failed to read the entry-header '{0}'", _segmentAddress.ToString());

                        break;
                    }

                    if (((DataResponse)_response).HasError)
                    {
                        break;
                    }

                    EntryHeader _results = new EntryHeader((DataResponse)_response);
                    // Only the block's index is checked here; its total count is not compared with
                    // the first block's, and the count from the block that completes the result is
                    // what gets reported.
                    bool _isValid = _results.EntryBlockIndex == _entryBlockIndex;
                    if (_isValid)
                    {
                        // A Data block extends the parse attempt; any other type ends the read at
                        // once with an unstructured result.
                        if (_response.Type == BlockKind.Data)
                        {
                            BlockPayload _data = _response.GetData();
                            int _count = Convert.ToInt32(_data.Length);
                            _stream.Write((byte[])_data, 0x00000000, _count);

                            byte[] _segment = _stream.ToArray();
                            // The payload collected so far is tried after every block, so a header
                            // that fits in the first block needs only one block read.
                            if (EntrySource.CanParse(_segment))
                            {
                                ReceiptRecord _header1 = EntrySource.Parse(_segment).Header;
                                return new StructuredBlockResult(_isValid, address, _results.EntryBlocksCount, _header1);
                            }
                            else
                            {
                                // On the last block with nothing parseable, control falls through
                                // to the break below and produces a missing result.
                                if (!_results.IsLast())
                                {
                                    _entryBlockIndex++;
                                    continue;
                                }
                            }
                        }
                        else
                        {
                            return new UnstructuredBlockResult(_isValid, address, _results.EntryBlocksCount);
                        }
                    }
                    break;
                }

                // As in ReadEntryBlocksAsync, the missing count is the number of blocks consumed,
                // raised to at least 1.
                if (_entryBlockIndex == 0x00000000)
                {
                    _entryBlockIndex = 0x00000001;
                }
                return new MissingBlockResult(address, _entryBlockIndex);
            }
        }

        /// <summary>
        /// Finds the entry containing the block at address by stepping back to the entry's first
        /// block, then reads the whole entry. A failed header read or a zero block count gives a
        /// missing result for the original address, not for the block where the search stopped.
        /// </summary>
        public async Task<LoadResult?> FindEntryAsync(uint address, CancellationToken cancellationToken)
        {
            BlockIndex _address = (BlockIndex)address;
            while (_address >= 0)
            {
                cancellationToken.ThrowIfCancellationRequested();

                DataResponse _response = await ReadHeaderAsync(_address, cancellationToken).ConfigureAwait(false);
                if (_response.HasError)
                {
                    return new MissingBlockResult(address);
                }

                EntryHeader _results = new EntryHeader(_response);
                if (_results.EntryBlocksCount == 0)
                {
                    return new MissingBlockResult(address);
                }
                // Starting at a first block, the read begins at _address, which may lie before the
                // address the caller passed in.
                if (_results.IsFirst())
                {
                    return await ReadEntryBlocksAsync((uint)_address, (uint)_results.EntryBlocksCount, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    // Steps back by the block's own index, e.g. a block at 105 reporting index 3
                    // leads to reading 102, which should report index 0 on the next pass.
                    _address = (BlockIndex)((uint)_address - _results.EntryBlockIndex);
                }
            }

            return null;
        }

        /// <summary>
        /// Same backward search as FindEntryAsync, but the first block is handed to
        /// ReadStructuredAsync, so only the record header is read.
        /// </summary>
        public async Task<BlockCursor?> FindStructuredAsync(uint address, CancellationToken cancellationToken)
        {
            BlockIndex _address = (BlockIndex)address;
            while (_address >= 0)
            {
                cancellationToken.ThrowIfCancellationRequested();

                DataResponse _response = await ReadHeaderAsync(_address, cancellationToken).ConfigureAwait(false);
                if (_response.HasError)
                {
                    return new MissingBlockResult(address);
                }

                EntryHeader _results = new EntryHeader(_response);
                if (_results.EntryBlocksCount == 0)
                {
                    return new MissingBlockResult(address);
                }
                if (_results.IsFirst())
                {
                    return await ReadStructuredAsync((uint)_address, cancellationToken).ConfigureAwait(false);
                }
                else
                {
                    // Like FindEntryAsync, each step moves back by the index the current block
                    // reports, so a consistent entry needs just one extra header read.
                    _address = (BlockIndex)((uint)_address - _results.EntryBlockIndex);
                }
            }

            return null;
        }
    }
}
