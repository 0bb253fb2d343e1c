
/*
 * Reads a receipt request entry through RecordReaderBase and converts its payload, read as a
 * ReceiptRegistrationRequestRecordDTO, into the request record.
 */
namespace CollectionExtensions;

internal sealed class ReceiptRequestRecordReader : RecordReaderBase<global::WellaLio.ReceiptRegistrationRequestRecord>
{
	public ReceiptRequestRecordReader(ReceiptRequestEntry entry, CertificateMemory memory, BlockSource serializer)
		: base(entry, memory, serializer)
	{
	}

	protected override global::WellaLio.ReceiptRegistrationRequestRecord Deserialize(byte[] data)
	{
		return Serializer.Deserialize<global::WellaLio.Storage.DTOs.ReceiptRegistrationRequestRecordDTO>(data).ToReceiptRegistrationRequestRecord();
	}
}
