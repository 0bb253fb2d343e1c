/*
 * Presents the printer's attached storage as block storage by driving the shared PrinterSession.
 * Writes split caller bytes into blocks of at most 500 data bytes, each with a 4-byte header,
 * after checking free space in the printer status. Reads go block by block, either one at a time
 * for the base BlockReader or in bulk into a stream. Capacity comes from the status's next-write
 * block offset times 512. Raw record saves first call DoOpenFSAsync, which sets the printer baud
 * rate once under syncLock and records that in fsOpened.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using App.Transport;
using BlockStorage;
using CashRegister;
using CashRegisterCache;
using ChduLite.Initialization;
using CollectionExtensions;
using DeviceDiscovery;
using GarleLia.Results;
using Messages;
using Microsoft.Extensions.Logging;
using WellaLio;
using Protocol;
using Utilities;
using WellaLio.Core.Data;
using static System.Globalization.CultureInfo;

namespace App.Printing.Storage;

internal sealed class StorageDevice : BlockReader, IDeviceMemory, IStorage, MemoryBlockReader, CertificateMemory, IConnectionProvider, IStorageSizing, IDisposable
{
    private const uint BlockSize = 512;
    private const uint TotalBlocks = 30000000;
    /// <summary>
    /// Equals TotalBlocks × BlockSize (30,000,000 × 512), so the byte and block limits agree.
    /// </summary>
    private const ulong TotalSizeInBytes = 15360000000;
    private const int MaxDataBytesPerBlock = 500;
    /// <summary>
    /// Raw writes wait RawPauseMilliseconds after every sixth block (offsets 6, 12, …), but not
    /// after block 0.
    /// </summary>
    private const int RawBlocksPerPause = 6;
    private const int RawPauseMilliseconds = 1000;

    private readonly PrinterSession session;
    private readonly BaudRate baudRate;
    /// <summary>
    /// Set once inside syncLock by DoOpenFSAsync and never cleared, so the baud-rate step runs at
    /// most once per instance after it succeeds.
    /// </summary>
    private bool fsOpened;
    private readonly SyncLock syncLock;
    private readonly StorageModel model;
    private readonly ConnectionStateMonitor connection;
    private bool disposed;

    public StorageModel Model => model;
    public ConnectionStateMonitor Connection => connection;

    IConnectionMonitor IDeviceMemory.Connection => Connection;

    /// <summary>
    /// The session is shared with the printer readers, so it is not disposed here; the connection
    /// monitor follows the session's transport.
    /// </summary>
    public StorageDevice(StorageDeviceOptions options, PrinterSession session, ILoggerFactory loggerFactory)
        : base(loggerFactory?.CreateLogger<StorageDevice>())
    {
        if (options == null)
        {
            throw new ArgumentNullException(nameof(options));
        }

        // A null loggerFactory reaches the base constructor as a null logger before this check
        // throws.
        this.session = session ?? throw new ArgumentNullException(nameof(session));
        if (loggerFactory == null)
        {
            throw new ArgumentNullException(nameof(loggerFactory));
        }

        baudRate = options.PrinterBaudRate;
        syncLock = new SyncLock();
        model = StorageModel.ChduSk;
        // The explicit cast throws InvalidCastException if the session's transport is not a
        // ConnectionEventSource.
        connection = new ConnectionStateMonitor((ConnectionEventSource)session.TransportConnection, loggerFactory.CreateLogger<ConnectionStateMonitor>());
    }

    public BlockEnumerator CreateSession()
    {
        return new RecordAsyncEnumerator(this);
    }

    /// <summary>
    /// Makes two sequential session round trips (status, then serial number). Used space is
    /// NextWriteBlockOffset × 512; for example, offset 1,000 gives 512,000 of 15,360,000,000 bytes.
    /// </summary>
    public async Task<StorageInfo> GetStorageInfoAsync(CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();
        PrinterResponse status = await session.GetStatusAsync(cancellationToken).ConfigureAwait(false);
        FlowControlResponse sn = await session.GetSerialNumberAsync(cancellationToken).ConfigureAwait(false);

        StorageProductInfo productInfo = new StorageProductInfo(
            Strings.GetTableString2685(),
            Strings.GetTableString2677(),
            status.FirmwareVersionString,
            sn.SerialNumber.ToString(InvariantCulture)
        );

        // The multiplication is done in ulong because a full device (30,000,000 × 512) exceeds the
        // uint range.
        ulong usedBytes = (uint)status.NextWriteBlockOffset * (ulong)BlockSize;
        StorageCapacity capacity = new((long)usedBytes, (long)TotalSizeInBytes);

        return new StorageInfo(productInfo, capacity, status.IsReadOnly);
    }

    public async Task<string> GetSerialNumberAsync(CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();

        FlowControlResponse snResult = await session.GetSerialNumberAsync(cancellationToken).ConfigureAwait(false);

        return snResult.SerialNumber.ToString(InvariantCulture);
    }

    public async Task<SpaceInfo> GetCapacityAsync(CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();

        PrinterResponse status = await session.GetStatusAsync(cancellationToken).ConfigureAwait(false);

        return new DiskSpaceInfo(status);
    }

    public async Task<LoadResult> WriteBlockAsync(EntrySource source, CancellationToken cancellationToken)
    {
        if (source == null)
        {
            throw new ArgumentNullException(nameof(source));
        }

        cancellationToken.ThrowIfCancellationRequested();

        // Serializes the source once; the same bytes are written and handed to the result.
        byte[] src = source.ToBytes();

        BlockRange done = await WriteChunksAsync(src, BlockType.Structured, cancellationToken).ConfigureAwait(false);

        return new StructuredDataResult(done.Address, done.BlocksCount, src, source);
    }

    /// <summary>
    /// Unlike WriteBlockAsync, this path opens the file system first. It also reads the status
    /// before writing, so the returned status reflects the device before this record's blocks.
    /// </summary>
    public async Task<MemoryBlock> SaveRecordAsync(byte[] data, CancellationToken cancellationToken)
    {
        await DoOpenFSAsync(cancellationToken).ConfigureAwait(false);

        PrinterResponse readResult = await session.GetStatusAsync(cancellationToken).ConfigureAwait(false);
        PrinterStatus status = PrinterStatusExtensions.ToPrinterStatus(readResult);

        BlockRange done = await WriteChunksAsync(data, BlockType.Raw, cancellationToken).ConfigureAwait(false);

        return new PrintResult2(new RawDataResult(done.Address, done.BlocksCount, data), status);
    }

    private async Task DoOpenFSAsync(CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();

        // The lock makes concurrent first callers wait, so the baud rate is set once. If
        // SetPrinterBaudRateAsync throws, fsOpened stays false and the next call tries again.
        using (await syncLock.AcquireAsync(cancellationToken).ConfigureAwait(false))
        {
            if (!fsOpened)
            {
                await session.SetPrinterBaudRateAsync(baudRate, CyroRex.GardaVio.ChduPrinterPort.Input, cancellationToken).ConfigureAwait(false);
                fsOpened = true;
            }
        }
    }

    /// <summary>
    /// All checks and the free-space test happen before any block is written. Each block's header
    /// holds its own offset in bytes 0–1 and the total count in bytes 2–3, both in BitConverter's
    /// byte order. For example, if 1,200 bytes give 3 blocks, the chunks are 500, 500 and 200
    /// bytes.
    /// </summary>
    private async Task<BlockRange> WriteChunksAsync(byte[] data, BlockType type, CancellationToken cancellationToken)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        int totalDataBytes = data.Length;
        if (totalDataBytes == 0)
        {
            throw new ArgumentException(Strings.GetTableString2686(), nameof(data));
        }

        ushort blocksCount = GetBlockCount(totalDataBytes);

        PrinterResponse st = await session.GetStatusAsync(cancellationToken).ConfigureAwait(false);
        uint freeBlocks = st.FreeBlocks;

        // The exception's Data records the required block count and the free block count.
        if (freeBlocks < blocksCount)
        {
            throw new StorageInsufficientSpaceException(Strings.GetTableString2687())
            {
                Data = { { "required", blocksCount }, { Strings.GetTableString2688(), freeBlocks } }
            };
        }

        uint address = 0;
        int dataWritten = 0;

        // The total-count half of the header is the same for every block, so it is computed once.
        byte[] headerData = BitConverter.GetBytes(blocksCount);

        for (ushort offset = 0; offset < blocksCount; ++offset)
        {
            // Prepare block header
            byte[] dataBlock = new byte[4];
            Array.Copy(
                sourceArray: BitConverter.GetBytes(offset),
                sourceIndex: 0,
                destinationArray: dataBlock,
                destinationIndex: 0,
                length: 2
            );
            Array.Copy(
                sourceArray: headerData,
                sourceIndex: 0,
                destinationArray: dataBlock,
                destinationIndex: 2,
                length: 2
            );
            HeaderBytes header = new HeaderBytes(dataBlock);

            // prepare data block
            int writeLength = Math.Min(totalDataBytes - dataWritten, MaxDataBytesPerBlock);
            byte[] chunk = new byte[writeLength];
            Array.Copy(
                sourceArray: data,
                sourceIndex: dataWritten,
                destinationArray: chunk,
                destinationIndex: 0,
                length: writeLength
            );
            // The write that follows is given CancellationToken.None, so once the loop starts the
            // caller's token no longer stops it.
            BlockPayload payload = new BlockPayload(chunk);

            // Execute operation
            CyroRex.GardaVio.ChduWriteResult sender = await session.WriteAsync(header, payload, (CyroRex.GardaVio.ChduWriteMode)type, CancellationToken.None).ConfigureAwait(false);

            // Process results
            if (dataWritten == 0)
            {
                // Only the first write's response sets the address, so the returned range starts
                // wherever the device placed block 0.
                address = (uint)sender.Address;
            }
            else if (type == BlockType.Raw && offset % RawBlocksPerPause == 0)
            {
                // The delay gets no token, so cancellation cannot shorten the pause.
                await Task.Delay(RawPauseMilliseconds).ConfigureAwait(false);
            }

            // Update flow variables.
            dataWritten += writeLength;
        }

        // BlockRange rejects a zero count; a non-empty input always reaches here with at least one
        // block.
        return new BlockRange(address, blocksCount);
    }

    public ushort GetBlockCount(EntrySource source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(nameof(source));
        }

        // Serializes the source exactly as WriteBlockAsync would, so the count matches what a
        // write would need.
        return GetBlockCount(source.ToBytes().Length);
    }

    private static ushort GetBlockCount(int bytesCount)
    {
        return BlockPayload.GetBlocksCount(bytesCount);
    }

    public Task<IMemoryStreamingStatus> UploadMemoryStreamAsync(
        Stream destination,
        IProgress<IMemoryStreamingStatus>? progress,
        CancellationToken cancellationToken
    )
    {
        // Uploads from block 0 up to the current next-write offset.
        return UploadMemoryStreamPartAsync(destination, 0, progress, cancellationToken);
    }

    /// <summary>
    /// Copies blocks skipBlocks up to, but not including, NextWriteBlockOffset into destination,
    /// padding each block to 512 bytes. For example, skipBytes 1,024 and next offset 10 copy blocks
    /// 2–9, which is 8 blocks or 4,096 bytes when no block reads longer than 512.
    /// </summary>
    public async Task<IMemoryStreamingStatus> UploadMemoryStreamPartAsync(
        Stream destination,
        uint skipBytes,
        IProgress<IMemoryStreamingStatus>? progress,
        CancellationToken cancellationToken
    )
    {
        if (destination == null)
        {
            throw new ArgumentNullException(nameof(destination));
        }

        if (!destination.CanWrite)
        {
            throw new ArgumentException(Strings.GetTableString2689(), nameof(destination));
        }

        if (skipBytes % BlockSize != 0)
        {
            throw new ArgumentException($"{Strings.GetTableString2584()}{BlockSize}{Strings.GetTableString2690()}{skipBytes}{Strings.GetTableString2691()}", Strings.GetTableString2585());
        }

        uint skipBlocks = skipBytes / BlockSize;
        // A skip equal to TotalBlocks passes this check. When the skip is at or beyond the write
        // offset the loop never runs, and a 0-of-0 status is returned without any progress report.
        if (skipBlocks > TotalBlocks)
        {
            throw new ArgumentException($"{Strings.GetTableString2692()}{skipBlocks}{Strings.GetTableString2693()}{TotalBlocks})", Strings.GetTableString2585());
        }

        SpaceInfo status = await GetCapacityAsync(cancellationToken).ConfigureAwait(false);
        uint lastAddress = status.NextWriteBlockOffset;
        uint restOfBlocks = skipBlocks < lastAddress ? lastAddress - skipBlocks : 0;
        uint processedBlocks = 0;
        var snapshot = new StreamingStatus(processedBlocks, restOfBlocks);
        for (BlockIndex offset = (BlockIndex)skipBlocks; offset < (BlockIndex)lastAddress; offset = (BlockIndex)((uint)offset + 1))
        {
            byte[] buffer;
            int totalRead;
            {
                try
                {
                    // On cancellation, the bytes already written are flushed before the exception
                    // is rethrown. Any other read failure is logged and the block is emitted as
                    // 512 zero bytes, so output offsets stay aligned with block numbers.
                    PayloadResponse d = await session.TryReadBlockAsync((uint)offset, cancellationToken).ConfigureAwait(false);
                    byte[] buf = d.GetRawData();
                    totalRead = buf.Length;
                    destination.Write(buf, 0, totalRead);
                }
                catch (OperationCanceledException)
                {
                    destination.Flush();
                    throw;
                }
                catch (Exception ex)
                {
                    Logger.LogWarning(ex, Strings.GetTableString2694(), offset);
                    totalRead = 0;
                }
            }

            // Padding is written only when the read returned fewer than 512 bytes.
            int leftForFill = (int)BlockSize - totalRead;
            if (leftForFill > 0)
            {
                buffer = new byte[leftForFill];
                destination.Write(buffer, 0, leftForFill);
            }

            // Reports progress after every block; the last snapshot is also the return value.
            snapshot = new StreamingStatus(++processedBlocks, restOfBlocks);
            progress?.Report(snapshot);
        }

        return snapshot;
    }

    /// <summary>
    /// Overrides used by the base BlockReader. They check cancellation, then hand the index to the
    /// session as a uint.
    /// </summary>
    protected override Task<PayloadResponse> ReadBlockAsync(BlockIndex index, CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();
        return session.ReadBlockAsync((uint)index, cancellationToken);
    }

    protected override Task<DataResponse> ReadHeaderAsync(BlockIndex index, CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();
        return session.TryReadBlockInfoAsync((uint)index, cancellationToken);
    }

    #region IDisposable Support

    /// <summary>
    /// There is no finalizer, so only the disposing path runs. A second call does nothing because
    /// of the disposed flag.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                Connection.Dispose();
                syncLock.Dispose();
            }

            disposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
    }

    #endregion

    /// <summary>
    /// Immutable result of a write: the device address of the first block and the number of blocks
    /// written.
    /// </summary>
    private sealed class BlockRange
    {
        private readonly uint address;
        private readonly uint blocksCount;

        public BlockRange(uint address, uint blocksCount)
        {
            if (blocksCount == 0)
            {
                throw new ArgumentOutOfRangeException(nameof(blocksCount));
            }

            this.address = address;
            this.blocksCount = blocksCount;
        }

        public uint Address => address;
        public uint BlocksCount => blocksCount;
    }

    private sealed class DiskSpaceInfo : SpaceInfo
    {
        private readonly ulong totalSizeInBytes;
        private readonly ulong availableFreeSpaceInBytes;
        private readonly uint nextWriteBlockOffset;

        /// <summary>
        /// Free space is the total minus the next-write offset × 512; for example, offset 2,000,000
        /// leaves 15,360,000,000 − 1,024,000,000 = 14,336,000,000 bytes.
        /// </summary>
        public DiskSpaceInfo(PrinterResponse status)
        {
            if (status == null)
            {
                throw new ArgumentNullException(nameof(status));
            }

            BlockIndex next = (uint)status.NextWriteBlockOffset;
            // Qualified because this class's own property shadows the constant.
            totalSizeInBytes = StorageDevice.TotalSizeInBytes;
            // The unqualified TotalSizeInBytes here resolves to this class's property, which must
            // already be set by the line above.
            availableFreeSpaceInBytes = TotalSizeInBytes - (uint)next * (ulong)BlockSize;
            nextWriteBlockOffset = (uint)next;
        }

        public ulong TotalSizeInBytes => totalSizeInBytes;
        public ulong AvailableFreeSpaceInBytes => availableFreeSpaceInBytes;
        public uint NextWriteBlockOffset => nextWriteBlockOffset;
    }

    private sealed class StreamingStatus : IMemoryStreamingStatus
    {
        private readonly uint processedBlocks;
        private readonly uint blocksToProcess;

        public StreamingStatus(uint processedBlocks, uint blocksToProcess)
        {
            this.processedBlocks = processedBlocks;
            this.blocksToProcess = blocksToProcess;
        }

        public uint ProcessedBlocks => processedBlocks;
        public uint BlocksToProcess => blocksToProcess;

        public double? ProgressPercentage
        {
            get
            {
                // Null when no blocks are to be processed, which avoids dividing by zero.
                if (BlocksToProcess == 0)
                {
                    return null;
                }

                // Gives a fraction, not a value scaled by 100: 3 of 8 blocks yields 0.375.
                return (double)ProcessedBlocks / BlocksToProcess;
            }
        }

        /// <summary>
        /// Qualified to reach the outer constants, since these properties have the same names.
        /// </summary>
        public uint BlockSize => StorageDevice.BlockSize;
        public uint TotalBlocks => StorageDevice.TotalBlocks;
    }
}
