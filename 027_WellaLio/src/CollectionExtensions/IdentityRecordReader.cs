/*
 * Reads a shift report entry through RecordReaderBase and converts its payload, read as an
 * IdentityRecordDTO, into an IdentityRecord.
 */
using App.Printing.Storage;

namespace CollectionExtensions;

internal sealed class IdentityRecordReader : RecordReaderBase<global::WellaLio.IdentityRecord>
{
	public IdentityRecordReader(ShiftReportEntry entry, CertificateMemory memory, BlockSource serializer)
		: base(entry, memory, serializer)
	{
	}

	protected override global::WellaLio.IdentityRecord Deserialize(byte[] data)
	{
		return Serializer.Deserialize<global::WellaLio.Storage.DTOs.IdentityRecordDTO>(data).ToIdentityRecord();
	}
}
