/*
 * Emulates a block storage device on top of one local image file. AppendBlocksAsync splits each
 * payload into 512-byte blocks of up to 500 data bytes and adds them at the end of the file, while
 * reads are delegated to a SectorReader that shares the same FileStream. Free space and the next
 * write block come from the current file length measured against a fixed total capacity. Write
 * results are built in memory from the bytes just written, without reading the file back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using BlockStorage;
using CashRegister;
using CollectionExtensions;
using GarleLia.Results;
using Microsoft.Extensions.Logging;
using WellaLio;
using Protocol;
using Storage;
using Utilities;
using WellaLio.Core.Data;

namespace App.Printing.Storage
{
    internal sealed class BinaryStorage : IDeviceMemory, IStorageDevice, MemoryBlockReader, CertificateMemory, IConnectionProvider, IStorageSizing, IDisposable
    {
        /// <summary>
        /// Opened in the constructor and held until Dispose; the SectorReader uses the same stream,
        /// so appends seek explicitly before every write instead of relying on the current
        /// position.
        /// </summary>
        private readonly FileStream file;
        /// <summary>
        /// Rejected when blank; this value is also reported as the serial number.
        /// </summary>
        private readonly string productName;
        private readonly string filePath;
        private readonly SectorReader registry;
        private readonly ConnectionMonitor connection;
        private bool disposed;

        private readonly StorageModel storageModel = StorageModel.ChduSk;
        private readonly ProductId productId = new ProductId("Example Vendor", "ChduSk obraz");

        public BinaryStorage(string productName, string filePath, ILoggerFactory factory)
        {
            if (string.IsNullOrWhiteSpace(productName))
            {
                throw new ArgumentException("Product name cannot be empty", nameof(productName));
            }

            if (factory == null)
            {
                throw new ArgumentNullException(nameof(factory));
            }

            this.productName = productName;
            this.filePath = filePath;

            // OpenOrCreate creates a missing file empty, which gives zero used blocks and a next
            // write block offset of 0.
            this.file = new FileStream(this.filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite);

            ILogger<SectorReader> logger = factory.CreateLogger<SectorReader>();
            this.registry = new SectorReader(this.file, logger);

            this.connection = new ConnectionMonitor();
        }

        /// <inheritdoc/>
        public StorageModel Model => storageModel;

        /// <inheritdoc/>
        public ProductId ProductId => productId;

        public IConnectionMonitor Connection => connection;

        public BlockEnumerator CreateSession()
        {
            return new RecordAsyncEnumerator(this);
        }

        public async Task<StorageInfo> GetStorageInfoAsync(CancellationToken cancellationToken)
        {
            // Check cancellation
            cancellationToken.ThrowIfCancellationRequested();

            // General info
            SpaceInfo addressSpace = await GetCapacityAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            StorageProductInfo productInfo = new StorageProductInfo(vendorName: "Example Vendor", productId.Name, productId.Version, serialNumber: this.productName);
            // The first capacity value is the whole-block part of the file length; for example, a
            // 1536-byte file gives offset 3 and 3 × 512 = 1536.
            long availableSpaceInBytes = (long)addressSpace.NextWriteBlockOffset * 512;
            long totalSpaceInBytes = (long)addressSpace.TotalSizeInBytes;
            StorageCapacity capacity = new StorageCapacity(availableSpaceInBytes, totalSpaceInBytes);

            bool isVirtual = false;
            StorageInfo storageInfo = new StorageInfo(productInfo, capacity, isVirtual);

            return storageInfo;
        }

        public Task<string> GetSerialNumberAsync(CancellationToken cancellationToken)
        {
            return Task.FromResult(this.productName);
        }

        public Task<SpaceInfo> GetCapacityAsync(CancellationToken cancellationToken)
        {
            // Capacity is recomputed from the file length on every call, so it reflects each
            // completed append.
            return Task.FromResult<SpaceInfo>(new StorageSpace((ulong)file.Length));
        }

        /// <summary>
        /// The cast selects the BlockReader implementation of these methods on the SectorReader.
        /// </summary>
        public Task<LoadResult> ReadEntryAsync(uint address, CancellationToken cancellationToken) => ((BlockReader)registry).ReadEntryAsync(address, cancellationToken);
        public Task<LoadResult> ReadEntryBlocksAsync(uint address, uint index, CancellationToken cancellationToken) => ((BlockReader)registry).ReadEntryBlocksAsync(address, index, cancellationToken);
        public Task<LoadResult> GetBlockAsync(uint address, CancellationToken cancellationToken) => registry.FindEntryAsync(address, cancellationToken);
        public Task<BlockCursor> FindStructuredAsync(uint address, CancellationToken cancellationToken) => registry.FindStructuredAsync(address, cancellationToken);

        /// <summary>
        /// Serializes the entry and appends it as structured blocks, returning the stored result
        /// without reading the file.
        /// </summary>
        public async Task<LoadResult> WriteBlockAsync(EntrySource transaction, CancellationToken cancellationToken)
        {
            // Check arguments
            if (transaction == null)
            {
                throw new ArgumentNullException(nameof(transaction));
            }
            cancellationToken.ThrowIfCancellationRequested();

            // Data to write
            byte[] binaryTransaction = transaction.ToBytes();

            // Write
            BlockRange w = await AppendBlocksAsync(binaryTransaction, BlockType.Structured).ConfigureAwait(continueOnCapturedContext: false);

            // Result
            return new StoredBlock(w, BlockType.Structured, binaryTransaction, transaction);
        }

        /// <summary>
        /// Unstructured data carries no entry, so GetStructured on the returned result throws.
        /// </summary>
        public async Task<MemoryBlock> SaveRecordAsync(byte[] data, CancellationToken cancellationToken)
        {
            // This path has no null or cancellation check of its own; null or empty data is
            // rejected inside AppendBlocksAsync.
            BlockRange w = await AppendBlocksAsync(data, BlockType.Unstructured).ConfigureAwait(continueOnCapturedContext: false);
            return new WriteStatus(new StoredBlock(w, BlockType.Unstructured, data, null));
        }

        /// <summary>
        /// Each block holds the marker byte 0x2B, the block type, a ushort data size, a ushort
        /// block index, a ushort total count and then the data from offset 8, with the numbers in
        /// the platform's byte order.
        /// </summary>
        private async Task<BlockRange> AppendBlocksAsync(byte[] data, BlockType type)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            int length = data.Length;
            if (length == 0)
            {
                throw new ArgumentException(message: "Data to save cannot be empty", paramName: nameof(data));
            }

            // For example, 1201 bytes need ceil(1201 / 500) = 3 blocks.
            ushort numberOfBlocks = CalculateBlockCount(length);

            // Check available space 
            SpaceInfo addressSpace = await GetCapacityAsync(CancellationToken.None).ConfigureAwait(continueOnCapturedContext: false);
            // Integer division drops any partial block of free space.
            ulong availableSpaceInBlocks = addressSpace.AvailableFreeSpaceInBytes / 512;
            if (availableSpaceInBlocks < numberOfBlocks)
            {
                var exception = new StorageInsufficientSpaceException("Insufficient available space for encoded data.")
                {
                    Data = { { "numberOfBlocks", numberOfBlocks }, { "availableSpaceInBytes", availableSpaceInBlocks } }
                };
                throw exception;
            }

            // Seek/Prepare writing
            long initialPosition = file.Length;
            // The file is first extended to its final length, and the loop then fills the new
            // region block by block.
            long resultedLength = initialPosition + (numberOfBlocks * 512);
            file.SetLength(resultedLength);

            int currentBufferPosition = 0;
            long currentFilePosition = initialPosition;

            // The total count is identical in every block of one write, so it is encoded only
            // once.
            byte[] totalBlocksPartNumber = BitConverter.GetBytes(numberOfBlocks);

            // Construct and write blocks 
            for (ushort i = 0; i < numberOfBlocks; i++)
            {
                byte[] block = new byte[512];
                block[0] = 0x2B;
                block[1] = (byte)type;
                Array.Copy(BitConverter.GetBytes(i), 0, block, 4, length: 2); // Block index
                Array.Copy(totalBlocksPartNumber, 0, block, 6, length: 2); // Data chunk count (count in byte blocks)

                // Data chunk size
                int remainingBufferSize = length - currentBufferPosition;
                // Every block except the last carries 500 bytes: 1201 bytes split into 500, 500
                // and 201, and the unused tail of a block stays zero.
                int dataSizeInByteBlock = Math.Min(remainingBufferSize, 500);
                Array.Copy(BitConverter.GetBytes((ushort)dataSizeInByteBlock), 0, block, 2, length: 2);

                // Data chunk
                Array.Copy(data, currentBufferPosition, block, 8, length: dataSizeInByteBlock);

                // Write block
                file.Seek(currentFilePosition, SeekOrigin.Begin);
                file.Write(block, 0, block.Length);

                // Iteratre / next
                currentBufferPosition += dataSizeInByteBlock;
                currentFilePosition += block.Length;
            }

            // The address comes from capacity read before the file grew, so it is the block index
            // of the first new block.
            return new BlockRange(addressSpace.NextWriteBlockOffset, numberOfBlocks);
        }

        public ushort GetBlockCount(EntrySource source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // The entry is serialized only to count blocks, which gives the same number
            // WriteBlockAsync would append.
            return CalculateBlockCount(source.ToBytes().Length);
        }

        private static ushort CalculateBlockCount(int length)
        {
            try
            {
                // Rounds up to whole 500-byte chunks; a count above ushort.MaxValue (more than
                // 32,767,500 bytes) overflows and is rethrown as ArgumentException.
                return Convert.ToUInt16(Math.Ceiling(length / 500d));
            }
            catch (OverflowException ex)
            {
                throw new ArgumentException("Data is too large to be stored.", nameof(length), ex);
            }
        }

        public Task<IMemoryStreamingStatus> UploadMemoryStreamAsync(Stream stream, IProgress<IMemoryStreamingStatus> progress, CancellationToken cancellationToken)
        {
            throw new NotSupportedException("Memory streaming is not supported.");
        }

        public Task<IMemoryStreamingStatus> UploadMemoryStreamPartAsync(Stream stream, uint chunkSize, IProgress<IMemoryStreamingStatus> progress, CancellationToken cancellationToken)
        {
            throw new NotSupportedException("Memory streaming is not supported.");
        }

        /// <summary>
        /// Only the file stream is released; the flag makes any later call a no-op.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                file.Dispose();
            }

            disposed = true;
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        private sealed class BlockRange
        {
            public BlockRange(uint address, uint blocksCount)
            {
                // AppendBlocksAsync never passes zero, because it rejects empty data before
                // counting blocks.
                if (blocksCount == 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(blocksCount));
                }

                Address = address;
                BlocksCount = blocksCount;
            }

            public uint Address { get; }
            public uint BlocksCount { get; }
        }

        private sealed class StoredBlock : LoadResult, BlockCursor
        {
            public StoredBlock(BlockRange writeResult, BlockType type, byte[] binaryTransaction, EntrySource transaction)
            {
                if (writeResult == null)
                {
                    throw new ArgumentNullException(nameof(writeResult));
                }

                IsStructured = (type == BlockType.Structured);
                Address = writeResult.Address;
                BlocksCount = writeResult.BlocksCount;
                m_BinaryTransaction = binaryTransaction ?? throw new ArgumentNullException(nameof(binaryTransaction));
                m_Transaction = transaction;
            }

            private readonly EntrySource m_Transaction;
            private readonly byte[] m_BinaryTransaction;

            /// <summary>
            /// Unstructured writes store a null entry, so this throws for them.
            /// </summary>
            public EntrySource GetStructured() => m_Transaction ?? throw new InvalidOperationException("Can't get transaction from ");

            /// <summary>
            /// Results are created only after a successful write, so validity is always reported as
            /// true.
            /// </summary>
            public bool IsValid => true;
            public bool IsStructured { get; }
            public uint Address { get; }
            public uint BlocksCount { get; }

            public IReadOnlyList<byte> GetData() => m_BinaryTransaction;

            /// <summary>
            /// Goes through GetStructured, so it throws for unstructured blocks as well.
            /// </summary>
            public ReceiptRecord GetHeader() => GetStructured().Header;
        }

        private sealed class WriteStatus : MemoryBlock
        {
            public WriteStatus(LoadResult entry)
            {
                Entry = entry ?? throw new ArgumentNullException(nameof(entry));
                // No printer is involved in a file write, so the status is always Unknown.
                PrinterStatus = PrinterStatus.Unknown;
            }

            public LoadResult Entry { get; }

            public PrinterStatus PrinterStatus { get; }
        }

        private sealed class StorageSpace : SpaceInfo
        {
            public StorageSpace(ulong totalSizeInBytes)
            {
                // Integer division counts whole blocks only; for example, a 1300-byte file gives 2
                // blocks.
                var addressSpace = totalSizeInBytes / 512;

                // The total is fixed and does not depend on the file size; free space is this
                // total minus the used whole blocks (2 blocks leave 15360000000 − 1024).
                TotalSizeInBytes = 15360000000;
                AvailableFreeSpaceInBytes = this.TotalSizeInBytes - addressSpace * 512;
                NextWriteBlockOffset = (uint)addressSpace;
            }

            public ulong TotalSizeInBytes { get; }
            public ulong AvailableFreeSpaceInBytes { get; }
            public uint NextWriteBlockOffset { get; }
        }

        private sealed class ConnectionMonitor : IConnectionMonitor
        {
            /// <summary>
            /// This field is never assigned, so State returns its default value; LastError is
            /// always null.
            /// </summary>
            private readonly RecordRepositoryConnectionState state;

            public ConnectionMonitor()
            {
            }

            public event EventHandler<ErrorEventArgs> Error;
            public event EventHandler<RecordRepositoryConnectionStateChange> StateChanged;

            public RecordRepositoryConnectionState State => state;
            public Exception LastError => null;
        }
    }
}
