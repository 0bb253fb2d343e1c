/*
 * Treats a stream as an array of 508-byte blocks for the base block reader. The block count is the
 * stream length divided by 508. A read seeks to each block's address times 508 and copies one
 * block per address.
 */
using BlockStorage;
using Messages;
using Microsoft.Extensions.Logging;
using Protocol;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace GarleLia.Results;

internal sealed class BlockStreamReader : BlockReader2
{
	private readonly Stream stream;

	public BlockStreamReader(Stream stream, ILogger<BlockStreamReader> logger)
		: base(logger)
	{
		this.stream = stream ?? throw new ArgumentNullException(Strings.ax());
	}

	protected override Task<uint> CountBlocksAsync(CancellationToken cancellationToken)
	{
		long length = stream.Length;
		int blockSize = 508;
		long blockCount = length / blockSize;
		// Example: 1524 bytes give 3 blocks. 1525 bytes leave a remainder and throw, with the
		// length and the block size in the message.
		if (length % blockSize != 0L)
		{
			throw new InvalidOperationException($"{Strings.YD()}{Strings.Yd()}{length}{Strings.YE()}{blockSize}{Strings.BP()}");
		}
		return Task.FromResult((uint)blockCount);
	}

	protected override Task<Block[]> ReadEntriesAsync(BlockAddress startAddress, uint blockCount, CancellationToken cancellationToken)
	{
		// The synchronous seek-and-read loop runs on the thread pool. The token can only cancel
		// the task before it starts.
		return Task.Run(() => ReadBlocks(startAddress, blockCount), cancellationToken);
	}

	private Block[] ReadBlocks(BlockAddress startAddress, uint blockCount)
	{
		Stream source = stream;
		int blockSize = 508;
		// The stream must hold the whole requested range before any block is read. For example,
		// start 2 with count 3 needs 5 × 508 = 2540 bytes.
		long requiredLength = (uint)(startAddress + blockCount) * blockSize;
		if (source.Length < requiredLength)
		{
			throw new EndOfStreamException(Strings.xX());
		}
		Block[] blocks = new Block[(int)blockCount];
		for (uint i = 0u; i < blockCount; i++)
		{
			long offset = (uint)(startAddress + i) * blockSize;
			byte[] buffer = new byte[blockSize];
			// Each block is found by its absolute offset, so the stream's earlier position has no
			// effect on the result.
			source.Seek(offset, SeekOrigin.Begin);
			source.Read(buffer, 0, blockSize);
			blocks[(int)i] = Block.A(buffer);
		}
		return blocks;
	}
}
