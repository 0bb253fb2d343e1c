using System;
using CommunityToolkit.Diagnostics;
using App.RegistrationSync;
using App.Transport;
using LicenseVerification;
using WellaLio;

#if NETCOREAPP
using System.Runtime.CompilerServices;
using WellaLio.Core.Data.Records;
#endif

namespace App.Device
{
    internal static class RecordExtensions
    {
        public static PrintRecord ToPrintRecord(this ParsedRecord source)
            => source.ToKasaParameter<PrintParameter>().ToPrintRecord();

        public static ReceiptRegistrationRequestRecord ToReceiptRegistrationRequest(this ParsedRecord source)
            => source.ToKasaParameter<ReceiptRegistrationRequestParameter>().ToReceiptRegistrationRequestRecord();

        public static ReceiptRegistrationResponseRecord ToReceiptRegistrationResponse(this ParsedRecord source)
            => source.ToKasaParameter<ReceiptRegistrationResponseParameter>().ToRecord();

        public static LocationRegistrationRequestRecord ToLocationRegistrationRequest(this ParsedRecord source)
            => source.ToKasaParameter<LocationRegistrationAdapter>().ToLocationRegistrationRecord();

        public static LocationRegistrationResponseRecord ToLocationRegistrationResponse(this ParsedRecord source)
            => source.ToKasaParameter<LocationRegistrationResponseParameter>().ToRecord();

        public static IdentityRecord ToIdentity(this ParsedRecord source)
            => source.ToKasaParameter<IdentityRecordAdapter>().ToIdentityRecord();

        public static CertificateRecord ToCertificate(this ParsedRecord source)
            => source.ToKasaParameter<CertificateParameter>().ToRecord();

        public static ExternalCommunicationRecord ToExternalCommunication(this ParsedRecord source)
            => source.ToKasaParameter<ExternalCommunicationParameter>().ToRecord();

        public static Record ToRecord(this ParsedRecord source)
            => source.Kind switch
            {
                ParsedRecord.ParameterKind.Print => source.ToPrintRecord(),
                ParsedRecord.ParameterKind.ReceiptRegistrationRequest => source.ToReceiptRegistrationRequest(),
                ParsedRecord.ParameterKind.ReceiptRegistrationResponse => source.ToReceiptRegistrationResponse(),
                ParsedRecord.ParameterKind.LocationRegistrationRequest => source.ToLocationRegistrationRequest(),
                ParsedRecord.ParameterKind.LocationRegistrationResponse => source.ToLocationRegistrationResponse(),
                ParsedRecord.ParameterKind.Identity => source.ToIdentity(),
                ParsedRecord.ParameterKind.Certificate => source.ToCertificate(),
                ParsedRecord.ParameterKind.ExternalCommunication => source.ToExternalCommunication(),
                _ => throw new NotSupportedException(),
            };
    }

    internal static class RecordLookupExtensions
    {
        public static ParsedRecord? FindRecord(this TransportMessage message)
        {
            Guard.IsNotNull(message);

            if (!ParsedRecord.TryParse(message, out var record))
            {
                return null;
            }

            return record;
        }
    }
}
