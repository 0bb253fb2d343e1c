/*
 * Presents a binary image file as read-only block storage. The file is opened once and shared with
 * a block reader that serves every read request, and capacity is reported in 508-byte blocks.
 * Write, save and upload calls throw NotSupportedException. Block counts for outgoing entries come
 * from a fixed payload size per block. Disposal closes the file stream, and the connection monitor
 * reports only default values.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using BlockStorage;

using CashRegister;

using CollectionExtensions;

using GarleLia.Results;

using Messages;

using Microsoft.Extensions.Logging;

using WellaLio;

using Protocol;

using Utilities;
using WellaLio.Core.Data;

namespace App.Printing.Storage
{
    internal sealed class FileBackedStorage : IDeviceMemory, IStorageInfoProvider, MemoryBlockReader, CertificateMemory, IConnectionProvider, IStorageSizing, IDisposable
    {
        private readonly FileStream _fileStream;
        private readonly string _serialNumber;
        private readonly string _binaryImageFilePath;
        private readonly BlockStreamReader _reader;
        private readonly ConnectionMonitor _connection;
        private bool _disposed;
        private readonly StorageModel _model = StorageModel.ChduLite;
        private readonly ProductId _productId = new ProductId(Strings.GetTableString2679(), Strings.GetTableString2673());

        public FileBackedStorage(string serialNumber, string binaryImageFilePath, ILoggerFactory loggerFactory)
        {
            if (string.IsNullOrWhiteSpace(serialNumber))
                throw new ArgumentException(Strings.GetTableString2674(), Strings.Ev());

            if (loggerFactory == null)
                throw new ArgumentNullException(Strings.cp());

            _serialNumber = serialNumber;
            _binaryImageFilePath = binaryImageFilePath;
            // OpenOrCreate means a missing image file is created empty, so it reports zero used
            // blocks instead of failing here.
            _fileStream = new FileStream(_binaryImageFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite);
            var readerLogger = loggerFactory.CreateLogger<BlockStreamReader>();
            _reader = new BlockStreamReader(_fileStream, readerLogger);
            _connection = new ConnectionMonitor();
        }

        public StorageModel Model => _model;

        public ProductId ProductId => _productId;

        public IConnectionMonitor Connection => _connection;

        public BlockEnumerator CreateSession()
        {
            return new RecordAsyncEnumerator(this);
        }

        public async Task<StorageInfo> GetStorageInfoAsync(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // Capacity comes from the file length on each call, so a file that grows between calls
            // shows the growth in later reports.
            var capacity = await GetCapacityAsync(cancellationToken).ConfigureAwait(false);

            var productInfo = new StorageProductInfo(Strings.GetTableString2695(), ProductId.Name, ProductId.Version, _serialNumber);
            var totalSize = (long)capacity.TotalSizeInBytes;
            var freeSpace = (long)capacity.AvailableFreeSpaceInBytes;
            // Used space is total minus free. BlockCapacity sets free to total minus the block
            // bytes, so used equals whole blocks times 508: a 1600-byte file gives 3 blocks and
            // 1524 used bytes.
            var storageCapacity = new StorageCapacity(totalSize - freeSpace, totalSize);

            return new StorageInfo(productInfo, storageCapacity, true);
        }

        public Task<string> GetSerialNumberAsync(CancellationToken cancellationToken)
        {
            return Task.FromResult(_serialNumber);
        }

        public Task<SpaceInfo> GetCapacityAsync(CancellationToken cancellationToken)
        {
            return Task.FromResult<SpaceInfo>(new BlockCapacity((ulong)_fileStream.Length));
        }

        public Task<LoadResult> ReadEntryAsync(uint index, CancellationToken cancellationToken)
        {
            // The reader is cast to BlockReader2 so that this entry read goes through that type's
            // ReadEntryAsync.
            return ((BlockReader2)_reader).ReadEntryAsync(index, cancellationToken);
        }

        public Task<LoadResult> ReadEntryBlocksAsync(uint index, uint count, CancellationToken cancellationToken)
        {
            return _reader.ReadEntryBlocksAsync(index, count, cancellationToken);
        }

        public Task<LoadResult> ReadBlockRangeAsync(uint index, CancellationToken cancellationToken)
        {
            return _reader.ReadChainAsync(index, cancellationToken);
        }

        public Task<BlockCursor> FindStructuredAsync(uint index, CancellationToken cancellationToken)
        {
            return _reader.FindStructuredAsync(index, cancellationToken);
        }

        public Task<LoadResult> WriteBlockAsync(EntrySource source, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public Task<MemoryBlock> SaveRecordAsync(byte[] data, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public ushort GetBlockCount(EntrySource source)
        {
            if (source == null)
                throw new ArgumentNullException(Strings.cK());

            // Counts use the standard profile of 501 payload bytes per block, so a 1000-byte entry
            // needs ceil(1000 / 501) = 2 blocks and an empty one needs 0.
            return GetBlockCount(source.ToBytes().Length, BlockProfile.Standard);
        }

        private static ushort GetBlockCount(int length, BlockProfile profile)
        {
            int payloadSize = GetPayloadSize(profile);

            try
            {
                return Convert.ToUInt16(Math.Ceiling((double)length / payloadSize));
            }
            catch (OverflowException ex)
            {
                // Convert.ToUInt16 overflows above 65535 blocks, which is about 32.8 million bytes
                // at 501 per block. That overflow is rethrown as an ArgumentException that carries
                // the original exception.
                throw new ArgumentException(Strings.bc(), Strings.GetTableString2675(), ex);
            }
        }

        private static int GetPayloadSize(BlockProfile profile)
        {
            // Four bytes of each block are reserved, which leaves 499 payload bytes for the
            // extended profile and 501 for any other profile.
            return (profile == BlockProfile.Extended ? 503 : 505) - 4;
        }

        public Task<IMemoryStreamingStatus> UploadMemoryStreamAsync(Stream stream, IProgress<IMemoryStreamingStatus> progress, CancellationToken cancellationToken)
        {
            throw new NotSupportedException(Strings.YJ());
        }

        public Task<IMemoryStreamingStatus> UploadMemoryStreamPartAsync(Stream stream, uint offset, IProgress<IMemoryStreamingStatus> progress, CancellationToken cancellationToken)
        {
            throw new NotSupportedException(Strings.YJ());
        }

        private void Dispose(bool disposing)
        {
            // Repeated Dispose calls return here, so the file stream is closed at most once.
            if (_disposed)
                return;

            if (disposing)
                _fileStream.Dispose();

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        private class BlockCapacity : SpaceInfo
        {
            /// <summary>
            /// Image blocks are 508 bytes, and the integer division drops any partial block at the
            /// end of the file.
            /// </summary>
            private const ulong BlockSize = 508;

            public BlockCapacity(ulong length)
            {
                ulong blockCount = length / BlockSize;
                // Total is fixed at long.MaxValue so the image appears unbounded. The value stays
                // within long, so the casts in GetStorageInfoAsync keep it positive.
                TotalSizeInBytes = long.MaxValue;
                AvailableFreeSpaceInBytes = TotalSizeInBytes - blockCount * BlockSize;
                // The next write position is the first block after the last whole block, for
                // example 3 for a 1600-byte file.
                NextWriteBlockOffset = (uint)blockCount;
            }

            public ulong TotalSizeInBytes { get; }

            public ulong AvailableFreeSpaceInBytes { get; }

            public uint NextWriteBlockOffset { get; }
        }

        /// <summary>
        /// State and LastError are never assigned and keep their default values, and this class
        /// raises neither event.
        /// </summary>
        private class ConnectionMonitor : IConnectionMonitor
        {
            public event EventHandler<ErrorEventArgs> Error;

            public event EventHandler<RecordRepositoryConnectionStateChange> StateChanged;

            public RecordRepositoryConnectionState State { get; }

            public Exception LastError { get; }
        }
    }
}
