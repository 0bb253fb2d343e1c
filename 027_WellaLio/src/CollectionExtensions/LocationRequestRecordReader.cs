/*
 * Reads a location registration entry through RecordReaderBase. Its JSON payload is read as a
 * LocationRegistrationRequestRecordDTO and then converted into the request record type.
 */
using App.Printing.Storage;

namespace CollectionExtensions;

internal sealed class LocationRequestRecordReader : RecordReaderBase<global::WellaLio.LocationRegistrationRequestRecord>
{
	public LocationRequestRecordReader(LocationRegistration entry, CertificateMemory memory, BlockSource serializer)
		: base(entry, memory, serializer)
	{
	}

	protected override global::WellaLio.LocationRegistrationRequestRecord Deserialize(byte[] data)
	{
		return Serializer.Deserialize<global::WellaLio.Storage.DTOs.LocationRegistrationRequestRecordDTO>(data).ToLocationRegistrationRequestRecord();
	}
}
