/*
 * Adapts a Chdu device to the storage reader, writer, device and streaming interfaces. Writes
 * split a byte buffer into 500-byte portions. Each portion is tagged with a 4-byte index of its
 * number and the total count, and portions are sent one at a time. The address of the first
 * portion becomes the allocation's reference. Status queries turn the device's next-write block
 * offset into used blocks and bytes against a fixed 15,360,000,000-byte capacity. WriteToAsync
 * dumps every used block to a file, padded to 512 bytes, reporting progress per block. Block reads
 * pass straight to the device after a cancellation check.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.GardaVio;
using CyroRex.GardaVio.Models;
using WellaLio.Core.Data;
using WellaLio.Core.Exceptions;
using WellaLio.Core.Services;

namespace Printing
{
	internal sealed class ChduStorage : ChduStorageBase, IStorageReader, IStorageWriter, IStorageDevice, IMemoryStreamer
	{
		/// <summary>
		/// Result of one allocation: the address of its first written block and how many portions
		/// were written; a zero count is rejected.
		/// </summary>
		private sealed class BlockRange
		{
			public BlockRange(uint startBlock, uint blockCount)
			{
				if (blockCount == 0)
				{
					throw new ArgumentOutOfRangeException(nameof(blockCount));
				}
				StartBlock = startBlock;
				BlockCount = blockCount;
			}

			public uint StartBlock { get; }

			public uint BlockCount { get; }
		}

		private sealed class StatusCapacity : IStorageCapacity
		{
			public ulong TotalBytes { get; }

			public ulong FreeBytes { get; }

			public uint UsedBlocks { get; }

			public StatusCapacity(ChduStatus status)
			{
				if (status == null)
				{
					throw new ArgumentNullException(nameof(status));
				}
				// The next-write offset counts used 512-byte blocks; for example, an offset of
				// 1000 gives 512,000 used bytes and 15,359,488,000 free.
				var lastAddress = status.NextWriteBlockOffset;
				TotalBytes = 15360000000UL;
				FreeBytes = TotalBytes - ((uint)lastAddress * 512UL);
				UsedBlocks = (uint)lastAddress;
			}
		}

		private sealed class StreamingProgress : IMemoryStreamingStatus
		{
			public uint ProcessedBlocks { get; }
			public uint BlocksToProcess { get; }
			/// <summary>
			/// A fraction between 0 and 1, not scaled to 100; for example, 50 of 200 gives 0.25. It
			/// is null when there is nothing to process, which avoids dividing by zero.
			/// </summary>
			public double? ProgressPercentage
			{
				get
				{
					if (BlocksToProcess == 0)
					{
						return null;
					}
					return (double)ProcessedBlocks / BlocksToProcess;
				}
			}
			public uint BlockSize => 512;
			/// <summary>
			/// 30,000,000 blocks of 512 bytes equals the 15,360,000,000-byte capacity used
			/// elsewhere in this class.
			/// </summary>
			public uint TotalBlocks => 30000000;

			public StreamingProgress(ChduAddress processed, ChduAddress toProcess)
			{
				ProcessedBlocks = (uint)processed;
				BlocksToProcess = (uint)toProcess;
			}
		}

		private readonly Chdu memory;

		public ChduStorage(Chdu memory)
		{
			this.memory = memory ?? throw new ArgumentNullException(nameof(memory));
		}

		private Chdu Memory => memory;

		public async Task<StorageInfo> GetStorageInfoAsync(CancellationToken cancellationToken)
		{
			cancellationToken.ThrowIfCancellationRequested();

			// Status and serial number are requested one after the other; the token is checked
			// only before the first call.
			var status = await Memory.GetStatusAsync().ConfigureAwait(false);
			var serialNumberResult = await Memory.GetSerialNumberAsync().ConfigureAwait(false);

			var productInfo = new StorageProductInfo(ProductName, ProductManufacturer, status.FirmwareVersionString, serialNumberResult.SerialNumber.ToString());
			var used = (uint)status.NextWriteBlockOffset * 512UL;
			var capacity = new StorageCapacity((long)used, 15360000000L);
			var isReadOnly = status.IsReadOnly;
			return new StorageInfo(productInfo, capacity, isReadOnly);
		}

		public async Task<string> GetSerialNumberAsync2(CancellationToken cancellationToken)
		{
			cancellationToken.ThrowIfCancellationRequested();
			var serialAsString = (await Memory.GetSerialNumberAsync().ConfigureAwait(false)).SerialNumber.ToString();
			return serialAsString;
		}

		public async Task<IStorageCapacity> GetStatusAsync2(CancellationToken cancellationToken)
		{
			cancellationToken.ThrowIfCancellationRequested();
			var status = await Memory.GetStatusAsync().ConfigureAwait(false);
			var result = new StatusCapacity(status);
			return result;
		}

		public async Task<IStorageWriteResult> WriteDataAsync(IStorageWriteData request, CancellationToken cancellationToken)
		{
			if (request == null)
			{
				throw new ArgumentNullException(nameof(request));
			}
			cancellationToken.ThrowIfCancellationRequested();
			var data = request.GetSerialized();
			// Normal mode here, unlike WriteBytesAsync, which writes in Forced mode with periodic
			// pauses.
			var lim = await WriteBlocksAsync(data, ChduWriteMode.Normal).ConfigureAwait(false);
			var result = new SplitWriteResult(lim.StartBlock, lim.BlockCount, data, request);
			return result;
		}

		public async Task<IStorageWriteResult> WriteBytesAsync(byte[] buffer)
		{
			var res = await WriteBlocksAsync(buffer, ChduWriteMode.Forced).ConfigureAwait(false);
			IStorageWriteResult result = new WriteResultBytes(res.StartBlock, res.BlockCount, buffer);
			return result;
		}

		private async Task<BlockRange> WriteBlocksAsync(byte[] buffer, ChduWriteMode mode)
		{
			if (buffer == null)
			{
				throw new ArgumentNullException(nameof(buffer));
			}
			var bufferLength = buffer.Length;
			if (bufferLength == 0)
			{
				throw new ArgumentException("Memory allocation size must be greater than 0.", "buffer");
			}
			// Each portion carries at most 500 payload bytes; for example, 1201 bytes gives
			// ceil(2.402) = 3 portions of 500, 500 and 201 bytes.
			var blockCount = (ushort)Math.Ceiling(bufferLength / 500d);
			// get free blocks count
			var status = await Memory.GetStatusAsync().ConfigureAwait(false);
			var freeBlocks = status.FreeBlocks;
			// Free space is checked once, before any portion is written, so a too-large buffer
			// fails without writing anything; both counts are attached to the exception's Data.
			if (freeBlocks < blockCount)
			{
				var exceptionMessage = "Block count to allocate is greater than free blocks count.";
				throw new StorageInsufficientSpaceException(exceptionMessage)
				{
					Data = { [nameof(blockCount)] = blockCount, ["FreeBlocksCount"] = freeBlocks }
				};
			}
			var address = 0u;
			var localOffset = 0;
			// The index layout is bytes 0–1 for the portion number and bytes 2–3 for the total
			// portion count, in BitConverter's machine byte order.
			var blockCountBytes = BitConverter.GetBytes(blockCount);
			for (ushort portion = 0; portion < blockCount; portion++)
			{
				var currentPortion = new byte[4];
				Array.Copy(BitConverter.GetBytes(portion), 0, currentPortion, 0, 2);
				Array.Copy(blockCountBytes, 0, currentPortion, 2, 2);

				var id = new ChduBlockDataIndex(currentPortion);

				var portionSizeToCopy = Math.Min(bufferLength - localOffset, 500);
				var portionBuffer = new byte[portionSizeToCopy];
				Array.Copy(buffer, localOffset, portionBuffer, 0, portionSizeToCopy);
				var data = new ChduBlockData(portionBuffer);

				var writeResult = await Memory.WriteAsync(id, data, mode).ConfigureAwait(false);
				// Only the first portion's device address is kept; the range reports that address
				// together with the portion count.
				if (localOffset == 0)
				{
					// assign first block as reference of this allocation.
					address = (uint)writeResult.Address;
				}
				else if ((mode == ChduWriteMode.Forced) && (portion % 6 == 0))
				{
					await Task.Delay(1000).ConfigureAwait(false);
				}
				localOffset += portionSizeToCopy;
			}
			var result = new BlockRange(address, blockCount);
			return result;
		}

		public async Task<IMemoryStreamingStatus> WriteToAsync(FileStream stream, IProgress<IMemoryStreamingStatus> progress, CancellationToken cancellationToken)
		{
			if (stream == null)
			{
				throw new ArgumentNullException(nameof(stream));
			}
			if (!stream.CanWrite)
			{
				throw new ArgumentException("Stream does not supports writing.");
			}
			if (progress == null)
			{
				throw new ArgumentNullException(nameof(progress));
			}
			// UsedBlocks equals the device's next-write offset, so blocks 0 through UsedBlocks−1
			// are dumped.
			var capacity = await GetStatusAsync2(cancellationToken).ConfigureAwait(false);
			var maxBlockCount = capacity.UsedBlocks;
			// With zero used blocks the loop is skipped, nothing is reported, and the returned
			// status has a null percentage.
			var status = new StreamingProgress((ChduAddress)0u, (ChduAddress)maxBlockCount);
			var block = (ChduAddress)0u;
			while ((uint)block < maxBlockCount)
			{
				cancellationToken.ThrowIfCancellationRequested();
				var blockData = (await Memory.TryReadBlockAsync(block).ConfigureAwait(false)).GetRawData();
				var blockDataSize = blockData.Length;
				stream.Write(blockData, 0, blockDataSize);
				// Short blocks are zero-padded so each block takes exactly 512 bytes in the file;
				// for example, 500 data bytes get 12 zeros. Longer data is written unpadded.
				var blockRemainingSize = 512 - blockDataSize;
				if (blockRemainingSize > 0)
				{
					var zeroes = new byte[blockRemainingSize];
					stream.Write(zeroes, 0, blockRemainingSize);
				}
				block = (ChduAddress)((uint)block + 1u);
				status = new StreamingProgress(block, (ChduAddress)maxBlockCount);
				progress.Report(status);
			}
			return status;
		}

		/// <summary>
		/// Both overrides check the token and then delegate to the device's own read call.
		/// </summary>
		protected override Task<ChduBlock> ReadBlockAsync2(ChduAddress position, CancellationToken cancellationToken)
		{
			cancellationToken.ThrowIfCancellationRequested();
			return Memory.ReadBlockAsync(position);
		}

		protected override Task<ChduBlockInfo> TryReadBlockInfoAsync2(ChduAddress position, CancellationToken cancellationToken)
		{
			cancellationToken.ThrowIfCancellationRequested();
			return Memory.TryReadBlockInfoAsync(position);
		}
	}
}
