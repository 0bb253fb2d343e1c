
/*
 * Reads a location response entry through RecordReaderBase and converts its payload, read as a
 * LocationRegistrationResponseRecordDTO, into the response record type.
 */
namespace CollectionExtensions;

internal sealed class LocationResponseRecordReader : RecordReaderBase<global::WellaLio.LocationRegistrationResponseRecord>
{
	public LocationResponseRecordReader(LocationResponse entry, CertificateMemory memory, BlockSource serializer)
		: base(entry, memory, serializer)
	{
	}

	protected override global::WellaLio.LocationRegistrationResponseRecord Deserialize(byte[] data)
	{
		return Serializer.Deserialize<global::WellaLio.Storage.DTOs.LocationRegistrationResponseRecordDTO>(data).ToLocationRegistrationResponseRecord();
	}
}
