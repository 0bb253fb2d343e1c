/*
 * Adapts a block-based device client to the app's storage, print and connection interfaces.
 * Entries and print data are split into chunks that each get a 4-byte header and are written one
 * block at a time. Device status is turned into storage info, capacity, serial number and a block
 * count, and the blocks already written can be copied into a stream in fixed 508-byte slots. The
 * overrides give the base reader its block count from the next write offset, and they turn an
 * invalid-read-address error into EndOfStreamException. Each status-based member sends a new
 * GetStatusAsync request rather than reusing an earlier response.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using CyroRex.ChduLite;
using CyroRex.ChduLite.Exceptions;
using WellaLio;
using BlockStorage;
using CashRegister;
using ChduLite.Initialization;
using CollectionExtensions;
using GarleLia.Results;
using Messages;
using Protocol;
using Utilities;
using WellaLio.Core.Data;

#nullable enable

namespace App.Printing.Storage;

internal sealed class ChduLiteStorage : BlockReader2, IDeviceMemory, IPrintableMemory, MemoryBlockReader, CertificateMemory, IConnectionProvider, IStorageSizing, IDisposable
{
    /// <summary>
    /// Device client behind every status, read and write command in this class.
    /// </summary>
    private readonly DeviceClient chduTransport;
    private readonly StorageModel model = StorageModel.ChduLite;
    /// <summary>
    /// Set by Dispose so that Connection is disposed at most once.
    /// </summary>
    private bool isDisposed;

    /// <summary>
    /// The null-conditional call hands the base constructor a null logger when loggerFactory is
    /// null, so the explicit check below still runs and throws ArgumentNullException.
    /// </summary>
    public ChduLiteStorage(DeviceClient transport, ILoggerFactory loggerFactory)
        : base(loggerFactory?.CreateLogger<ChduLiteStorage>())
    {
        chduTransport = transport ?? throw new ArgumentNullException( nameof(transport) );
        if (loggerFactory == null)
        {
            throw new ArgumentNullException( nameof(loggerFactory) );
        }

        // The monitor wraps the transport's connection and logs under its own category; it is
        // owned and disposed by this instance.
        var chduTransportCommandLoader = loggerFactory.CreateLogger<RecordRepositoryStateMonitor>();
        Connection = new RecordRepositoryStateMonitor(transport.TransportConnection, chduTransportCommandLoader);
    }

    public StorageModel Model => model;

    public RecordRepositoryStateMonitor Connection { get; }

    /// <summary>
    /// Exposes the same monitor instance through the interface type.
    /// </summary>
    IConnectionMonitor IDeviceMemory.Connection => Connection;

    /// <summary>
    /// Each call returns a new enumerator bound to this storage, so sessions do not share a read
    /// position.
    /// </summary>
    public BlockEnumerator CreateSession()
    {
        return new RecordAsyncEnumerator( this );
    }

    public async Task<StorageInfo> GetStorageInfoAsync(CancellationToken cancellationToken)
    {
        // A token that is already cancelled fails here, before any request reaches the device.
        cancellationToken.ThrowIfCancellationRequested();
        CommandResponse chduTransportStorageInfo = await chduTransport.GetStatusAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        // Combines two fixed table strings with the version and serial number taken from the live
        // status.
        StorageProductInfo product = new StorageProductInfo(Strings.GetTableString2695(), Strings.GetTableString2628(), chduTransportStorageInfo.VersionString, chduTransportStorageInfo.SerialNumber);
        StorageCapacity capacity = new StorageCapacity((long)chduTransportStorageInfo.GetUsedSizeInBytes(), (long)chduTransportStorageInfo.GetTotalSizeInBytes());
        return new StorageInfo(product, capacity, chduTransportStorageInfo.IsReadOnly);
    }

    public async Task<string> GetSerialNumberAsync(CancellationToken cancellationToken)
    {
        return (await chduTransport.GetStatusAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false)).SerialNumber;
    }

    public async Task<SpaceInfo> GetCapacityAsync(CancellationToken cancellationToken)
    {
        return new CapacityReport(await chduTransport.GetStatusAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false));
    }

    /// <summary>
    /// The offset of the next block to be written is used as the block count, so blocks below it
    /// are treated as the readable range.
    /// </summary>
    protected override async Task<uint> CountBlocksAsync(CancellationToken cancellationToken)
    {
        return (await chduTransport.GetStatusAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false)).GetNextWriteBlockOffset();
    }

    public async Task<LoadResult> WriteBlockAsync(EntrySource entry, CancellationToken cancellationToken)
    {
        if (entry == null)
        {
            throw new ArgumentNullException(nameof(entry));
        }

        // The entry is serialized once, and the same bytes are both written and kept in the
        // returned segment.
        byte[] writeData = entry.ToBytes();
        BlockRange blockRange = await WriteBlocksAsync(writeData, BlockProfile.Storage, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        return new BlockReader2.StructuredSegment((uint)blockRange.Address, blockRange.BlocksCount, writeData, entry);
    }

    public async Task<MemoryBlock> SaveRecordAsync(byte[] data, CancellationToken cancellationToken)
    {
        // Status is read before the data is written, so the printer status that is returned
        // describes the device before this print.
        CommandResponse chduTransportStorageInfo = await chduTransport.GetStatusAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        PrinterStatus printerStatus = PrinterStatusExtensions2.GetPrinterStatus(chduTransportStorageInfo);
        BlockRange blockRange = await WriteBlocksAsync(data, BlockProfile.Print, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        return new PrintResult2(new BlockReader2.RawSegment((uint)blockRange.Address, blockRange.BlocksCount, data), printerStatus);
    }

    /// <summary>
    /// Uses the same calculation as the write path, so callers learn how many storage blocks an
    /// entry needs without contacting the device.
    /// </summary>
    public ushort GetBlockCount(EntrySource entry)
    {
        if (entry == null)
        {
            throw new ArgumentNullException(nameof(entry));
        }

        return CalculateBlockCount(entry.ToBytes().Length, BlockProfile.Storage);
    }

    /// <summary>
    /// Rounds up to whole blocks. With the storage payload of 501 bytes, 1002 bytes need 2 blocks
    /// and 1003 need 3. More than 65535 blocks overflows ushort and becomes an ArgumentException,
    /// and a length of 0 gives 0.
    /// </summary>
    private static ushort CalculateBlockCount(int dataLength, BlockProfile profile)
    {
        int payloadSize = GetPayloadSize(profile);
        try
        {
            return Convert.ToUInt16(Math.Ceiling((double)dataLength / payloadSize));
        }
        catch (OverflowException exception)
        {
            throw new ArgumentException(Strings.GetBlockCountOverflowMessage(), Strings.GetTableString2675(), exception);
        }
    }

    /// <summary>
    /// The 4 subtracted is the header that is written at the front of every block, which leaves 499
    /// data bytes for print blocks and 501 for storage blocks.
    /// </summary>
    private static int GetPayloadSize(BlockProfile profile)
    {
        return (profile == BlockProfile.Print ? 503 : 505) - 4;
    }

    private async Task<BlockRange> WriteBlocksAsync(byte[] data, BlockProfile profile, CancellationToken cancellationToken)
    {
        if (data == null)
        {
            throw new ArgumentNullException(nameof(data));
        }

        int dataLength = data.Length;
        if (dataLength == 0)
        {
            throw new ArgumentException(Strings.GetTableString2686(), nameof(data));
        }

        bool isPrint = profile == BlockProfile.Print;
        ushort blocksCount = CalculateBlockCount(dataLength, profile);
        int payloadSize = GetPayloadSize(profile);

        // Free space is checked before anything is written, so a shortage throws without leaving a
        // partial write; the exception data carries both counts.
        uint freeBlocksCount = (await chduTransport.GetStatusAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false)).FreeBlocksCount;
        if (freeBlocksCount < blocksCount)
        {
            throw new StorageInsufficientSpaceException(Strings.GetTableString2687())
            {
                Data =
                {
                    { nameof(blocksCount), blocksCount },
                    { Strings.GetTableString2688(), freeBlocksCount }
                }
            };
        }

        BlockAddress firstAddress = default;
        int dataOffset = 0;
        for (ushort blockIndex = 0; blockIndex < blocksCount; blockIndex++)
        {
            // Only the last chunk can be shorter. For example, 1003 storage bytes are split into
            // 501, 501 and 1.
            int chunkLength = Math.Min(dataLength - dataOffset, payloadSize);
            // The buffer holds only the header plus the chunk, so a short last block is sent
            // unpadded.
            byte[] blockData = new byte[chunkLength + 4];
            BlockReader2.EntryHeader header = new BlockReader2.EntryHeader(blockIndex, blocksCount);
            // The header records the block's index and the total count so the blocks can be put
            // back together in order.
            header.WriteTo(blockData, 0u);
            Array.Copy(data, dataOffset, blockData, 4, chunkLength);

            WriteResponse response = await (isPrint
                ? chduTransport.WriteAsync(new OffsetDataBlock(4, blockData), cancellationToken)
                : chduTransport.WriteAsync(new DataBlock(blockData), cancellationToken)).ConfigureAwait(continueOnCapturedContext: false);

            // Since the data is non-empty and every chunk is at least 1 byte, dataOffset is 0 only
            // on the first pass, which is where the starting address is captured.
            if (dataOffset == 0)
            {
                firstAddress = response.Address;
            }
            else if (isPrint && blockIndex % 6 == 0)
            {
                await Task.Delay(1000).ConfigureAwait(continueOnCapturedContext: false);
            }

            dataOffset += chunkLength;
        }

        // The count can never be 0 here, because empty data was rejected earlier, so the
        // BlockRange check cannot trip.
        return new BlockRange(firstAddress, blocksCount);
    }

    public Task<IMemoryStreamingStatus> UploadMemoryStreamAsync(Stream dataStream, IProgress<IMemoryStreamingStatus>? progress, CancellationToken cancellationToken)
    {
        // A full dump is a partial dump that starts at slot 0.
        return UploadMemoryStreamPartAsync(dataStream, 0u, progress, cancellationToken);
    }

    public async Task<IMemoryStreamingStatus> UploadMemoryStreamPartAsync(Stream dataStream, uint dataStreamOffset, IProgress<IMemoryStreamingStatus>? progress, CancellationToken cancellationToken)
    {
        if (dataStream == null)
        {
            throw new ArgumentNullException(nameof(dataStream));
        }

        if (!dataStream.CanWrite)
        {
            throw new ArgumentException( Strings.GetTableString2689() );
        }

        // The offset must fall on a 508-byte slot boundary. For example, 1016 starts at block 2,
        // while 1000 throws.
        if (dataStreamOffset % 508 != 0)
        {
            throw new ArgumentException($"Offset is not valid dataStream offset. Should be an integer multiple of {508}.", "dataStreamOffset");
        }

        uint firstBlockOffset = dataStreamOffset / 508u;
        CommandResponse chduTransportStorageInfo = await chduTransport.GetStatusAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        uint nextWriteBlockOffset = chduTransportStorageInfo.GetNextWriteBlockOffset();
        uint blocksCount = chduTransportStorageInfo.GetTotalBlocksCount();
        // When the start is at or past the next write offset, nothing is processed and the loop is
        // skipped. The initial status is then returned with 0 blocks and a null percentage.
        uint blocksToProcess = ((firstBlockOffset >= nextWriteBlockOffset) ? 0u : (nextWriteBlockOffset - firstBlockOffset));
        uint processedBlocks = 0u;
        StreamingProgress progressStatus = new StreamingProgress(processedBlocks, blocksToProcess, blocksCount);

        for (uint blockOffset = firstBlockOffset; blockOffset < nextWriteBlockOffset; blockOffset++)
        {
            cancellationToken.ThrowIfCancellationRequested();
            byte[] dataBytesToWrite = (await chduTransport.ReadBlockAsync((BlockAddress)blockOffset, cancellationToken).ConfigureAwait(continueOnCapturedContext: false)).ToBytes();
            int bytesLength = dataBytesToWrite.Length;
            dataStream.Write(dataBytesToWrite, 0, bytesLength);
            // Each block is zero-padded to 508 bytes so that block n starts at n * 508 in the
            // stream, which matches the offset rule above. A block longer than 508 gives a
            // negative value and is written without padding.
            int paddingLength = 508 - bytesLength;
            if (paddingLength > 0)
            {
                byte[] padding = new byte[paddingLength];
                dataStream.Write(padding, 0, paddingLength);
            }

            processedBlocks++;
            // A new status object is reported after each block has been written to the stream, and
            // the last one is also the return value.
            progressStatus = new StreamingProgress(processedBlocks, blocksToProcess, blocksCount);
            progress?.Report(progressStatus);
        }

        return progressStatus;
    }

    /// <summary>
    /// Only the device's invalid-read-address failure becomes EndOfStreamException, which marks the
    /// end of the readable blocks; other command failures pass through unchanged.
    /// </summary>
    protected override async Task<Block[]> ReadEntriesAsync(BlockAddress address, uint count, CancellationToken cancellationToken)
    {
        try
        {
            return await chduTransport.ReadBlocksAsync(address, count, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        }
        catch (CommandFailedException exception) when (exception.ErrorCode == CyroRex.ChduLite.Models.ErrorCode.InvalidReadAddress)
        {
            throw new EndOfStreamException(Strings.GetEndOfStreamMessage(), exception);
        }
    }

    /// <summary>
    /// When disposing is false, the instance is only flagged, and the connection monitor is left
    /// alone.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (!isDisposed)
        {
            if (disposing)
            {
                Connection.Dispose();
            }
            isDisposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
    }

    /// <summary>
    /// Records the address of the first written block and how many blocks the write used; a zero
    /// count is rejected.
    /// </summary>
    private sealed class BlockRange
    {
        public BlockRange(BlockAddress address, uint blocksCount)
        {
            if (blocksCount == 0u)
            {
                throw new ArgumentOutOfRangeException(nameof(blocksCount));
            }

            Address = address;
            BlocksCount = blocksCount;
        }

        public BlockAddress Address { get; }

        public uint BlocksCount { get; }
    }

    /// <summary>
    /// Takes total size, free space and next write offset from a single status response, so the
    /// three values describe the same moment.
    /// </summary>
    private sealed class CapacityReport : SpaceInfo
    {
        public CapacityReport(CommandResponse response)
        {
            if (response == null)
            {
                throw new ArgumentNullException(nameof(response));
            }

            TotalSizeInBytes = response.GetTotalSizeInBytes();
            AvailableFreeSpaceInBytes = response.GetAvailableFreeSpaceInBytes();
            NextWriteBlockOffset = response.GetNextWriteBlockOffset();
        }

        public ulong TotalSizeInBytes { get; }

        public ulong AvailableFreeSpaceInBytes { get; }

        public uint NextWriteBlockOffset { get; }
    }

    private sealed class StreamingProgress : IMemoryStreamingStatus
    {
        public StreamingProgress(uint processedBlocks, uint blocksToProcess, uint totalBlocks)
        {
            ProcessedBlocks = processedBlocks;
            BlocksToProcess = blocksToProcess;
            TotalBlocks = totalBlocks;
        }

        public uint ProcessedBlocks { get; }

        public uint BlocksToProcess { get; }

        public uint TotalBlocks { get; }

        /// <summary>
        /// This is a fraction from 0 to 1, not a percentage. For example, 3 of 12 blocks gives
        /// 0.25, and null means there was nothing to process.
        /// </summary>
        public double? ProgressPercentage
        {
            get
            {
                if (BlocksToProcess == 0u)
                {
                    return null;
                }

                return (double)ProcessedBlocks / BlocksToProcess;
            }
        }

        /// <summary>
        /// Matches the slot size that the memory dump writes and the offset it requires.
        /// </summary>
        public uint BlockSize => 508u;
    }
}
