
/*
 * Reads a receipt response entry through RecordReaderBase and converts its payload, read as a
 * ReceiptRegistrationResponseRecordDTO, into the response record.
 */
namespace CollectionExtensions;

internal sealed class ReceiptResponseRecordReader : RecordReaderBase<global::WellaLio.ReceiptRegistrationResponseRecord>
{
	public ReceiptResponseRecordReader(ReceiptResponse entry, CertificateMemory memory, BlockSource serializer)
		: base(entry, memory, serializer)
	{
	}

	protected override global::WellaLio.ReceiptRegistrationResponseRecord Deserialize(byte[] data)
	{
		return Serializer.Deserialize<global::WellaLio.Storage.DTOs.ReceiptRegistrationResponseRecordDTO>(data).ToReceiptRegistrationResponseRecord();
	}
}
