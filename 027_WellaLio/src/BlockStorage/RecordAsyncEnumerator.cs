/*
 * Walks stored records backwards from the newest one. The first MoveNextAsync asks the reader for
 * capacity and starts one block below the next write offset. Each call then finds the structured
 * record at the current address and sets the address to one below that record's start, so each
 * later call yields an older record.
 */
using App.Printing.Storage;
using CollectionExtensions;
using Messages;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BlockStorage;

internal class RecordAsyncEnumerator : BlockEnumerator, global::System.Collections.Generic.IAsyncEnumerator<BlockCursor>, global::System.IAsyncDisposable
{
	private readonly MemoryBlockReader reader;

	private BlockCursor current;

	/// <summary>
	/// Null until the first step; after that it holds the address the next search starts from.
	/// </summary>
	private uint? currentAddress;

	private bool endOfStream;

	public BlockCursor Current
	{
		get
		{
			return current;
		}
		private set
		{
			current = value;
		}
	}

	private uint? CurrentAddress
	{
		get
		{
			return currentAddress;
		}
		set
		{
			currentAddress = value;
		}
	}

	private bool EndOfStream
	{
		get
		{
			return endOfStream;
		}
		set
		{
			endOfStream = value;
		}
	}

	public RecordAsyncEnumerator(MemoryBlockReader reader)
	{
		this.reader = reader ?? throw new ArgumentNullException(Strings.Vm());
	}

	public async ValueTask<bool> MoveNextAsync()
	{
		if (EndOfStream)
		{
			return false;
		}
		uint? address = CurrentAddress;
		if (!address.HasValue)
		{
			address = await GetLastWrittenAddressAsync(CancellationToken.None).ConfigureAwait(continueOnCapturedContext: false);
		}
		if (!address.HasValue)
		{
			EndOfStream = true;
			return false;
		}
		BlockCursor cursor = await reader.FindStructuredAsync(address.Value, CancellationToken.None).ConfigureAwait(continueOnCapturedContext: false);
		Current = cursor;
		// A missing record or a record at address 0 ends the walk. A record at 0 is still returned
		// once, and the next call returns false.
		if (Current == null || Current.Address == 0)
		{
			EndOfStream = true;
		}
		if (Current != null)
		{
			// For a record at address 0 this value is never read, because EndOfStream stops the
			// next call first.
			CurrentAddress = Current.Address - 1;
		}
		return Current != null;
	}

	private async Task<uint?> GetLastWrittenAddressAsync(CancellationToken cancellationToken)
	{
		SpaceInfo spaceInfo = await reader.GetCapacityAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
		// Example: a next write offset of 10 starts the walk at block 9. An offset of 0 means
		// nothing has been written, so the enumeration is empty.
		if (spaceInfo.NextWriteBlockOffset == 0)
		{
			return null;
		}
		return spaceInfo.NextWriteBlockOffset - 1;
	}

	public ValueTask DisposeAsync()
	{
		return new ValueTask(Task.CompletedTask);
	}
}
