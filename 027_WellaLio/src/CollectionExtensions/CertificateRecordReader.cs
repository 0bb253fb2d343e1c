/*
 * Loads a certificate entry from certificate memory through RecordReaderBase. It reads the payload
 * as a CertificateRecordDTO first and then converts it with ToCertificateRecord, instead of
 * deserializing the record type directly.
 */
using App.Printing.Storage;

namespace CollectionExtensions
{
    internal sealed class CertificateRecordReader : RecordReaderBase<global::WellaLio.Core.Data.Records.CertificateRecord>
    {
        public CertificateRecordReader(DailyReportEntry entry, CertificateMemory memory, BlockSource serializer)
            : base(entry, memory, serializer)
        {
        }

        protected override global::WellaLio.Core.Data.Records.CertificateRecord Deserialize(byte[] data)
        {
            return Serializer.Deserialize<global::WellaLio.Storage.DTOs.CertificateRecordDTO>(data).ToCertificateRecord();
        }
    }
}
