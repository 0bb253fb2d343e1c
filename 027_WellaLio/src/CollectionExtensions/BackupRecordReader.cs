/*
 * Reads one stored backup entry through RecordReaderBase and turns its JSON payload, as a
 * BackupRecordDTO, into a RecordSummary.
 */
using BlockStorage;
using CashRegister;

namespace CollectionExtensions;

internal sealed class BackupRecordReader : RecordReaderBase<RecordSummary>
{
	public BackupRecordReader(DefaultMemoryEntry entry, CertificateMemory memory, BlockSource serializer)
		: base(entry, memory, serializer)
	{
	}

	protected override RecordSummary Deserialize(byte[] data)
	{
		return Serializer.Deserialize<global::WellaLio.Storage.DTOs.BackupRecordDTO>(data).ToBackupRecord();
	}
}
