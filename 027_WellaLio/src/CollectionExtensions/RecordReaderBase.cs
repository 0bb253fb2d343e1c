/*
 * Base for readers that load one stored entry and turn its payload into a record. ReadAsync
 * fetches the entry's block range from certificate memory, checks the block header against the
 * entry, and passes the payload bytes to Deserialize. Subclasses override Deserialize to go
 * through a DTO type.
 */
using Messages;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CollectionExtensions;

internal abstract class RecordReaderBase<TRecord>
{
	private readonly StorageEntry entry;

	private readonly CertificateMemory memory;

	private readonly BlockSource serializer;

	protected StorageEntry Entry => entry;

	protected CertificateMemory Memory => memory;

	protected BlockSource Serializer => serializer;

	public RecordReaderBase(StorageEntry entry, CertificateMemory memory, BlockSource serializer)
	{
		this.entry = entry ?? throw new ArgumentNullException(Strings.Ox());
		this.memory = memory ?? throw new ArgumentNullException(Strings.OY());
		this.serializer = serializer ?? throw new ArgumentNullException(Strings.Oy());
	}

	public async Task<TRecord> ReadAsync(CancellationToken cancellationToken)
	{
		StorageEntry storageEntry = Entry;
		uint address = storageEntry.Address;
		uint blocksCount = storageEntry.BlocksCount;
		EntrySource block = (await Memory.ReadEntryBlocksAsync(address, blocksCount, cancellationToken).ConfigureAwait(continueOnCapturedContext: false)).GetStructured();
		try
		{
			// If the header does not match the entry, the error is rethrown with this reader's own
			// message and the original kept as the inner exception. No payload is decoded in that
			// case.
			storageEntry.EnsureContentMatch(block.Header);
		}
		catch (InvalidOperationException ex)
		{
			throw new InvalidOperationException(Strings.VM(), ex);
		}
		byte[] payload = block.Payload;
		return Deserialize(payload);
	}

	/// <summary>
	/// By default the bytes are deserialized straight into TRecord with the given serializer.
	/// </summary>
	protected virtual TRecord Deserialize(byte[] data)
	{
		return Serializer.Deserialize<TRecord>(data);
	}
}
