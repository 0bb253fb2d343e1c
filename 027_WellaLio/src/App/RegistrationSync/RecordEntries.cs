#nullable enable
using LicenseVerification;
using WellaLio;
using WellaLio.Core.Data.Records;
using WellaLio.Storage.DTOs;

namespace App.RegistrationSync
{
    // The entries a Swissbit card stores, one for each kind of record: the record's DTO under "d" and the card's
    // state under "s" (LocationRegistrationAdapter and IdentityRecordAdapter are the location request's and the
    // identity's). ParsedRecord writes and reads them.

    internal sealed class ReceiptRegistrationRequestRecordEntry : PayloadBase<ReceiptRegistrationRequestRecordDTO>
    {
        public ReceiptRegistrationRequestRecord ToReceiptRegistrationRequestRecord() => Data.ToReceiptRegistrationRequestRecord();
    }

    internal sealed class ReceiptRegistrationResponseRecordEntry : PayloadBase<ReceiptRegistrationResponseRecordDTO>
    {
        public ReceiptRegistrationResponseRecord ToRecord() => Data.ToReceiptRegistrationResponseRecord();
    }

    internal sealed class LocationRegistrationResponseRecordEntry : PayloadBase<LocationRegistrationResponseRecordDTO>
    {
        public LocationRegistrationResponseRecord ToRecord() => Data.ToLocationRegistrationResponseRecord();
    }

    internal sealed class CertificateRecordEntry : PayloadBase<CertificateRecordDTO>
    {
        public CertificateRecord ToRecord() => Data.ToCertificateRecord();
    }

    internal sealed class PrintRecordEntry : PayloadBase<PrintRecordDTO>
    {
        public PrintRecord ToPrintRecord() => Data.ToPrintRecord();
    }

    internal sealed class ExternalCommunicationRecordEntry : PayloadBase<ExternalCommunicationRecordDTO>
    {
        public ExternalCommunicationRecord ToRecord() => Data.ToExternalCommunicationRecord();
    }

    internal static class PrintRecordMapper
    {
        public static PrintRecordDTO ToDTO(PrintRecord record) => new(record);
    }

    internal static class ExternalCommunicationRecordMapper
    {
        public static ExternalCommunicationRecordDTO ToDTO(ExternalCommunicationRecord record) => new(record);
    }
}
