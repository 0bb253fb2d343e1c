using System;
using BlockStorage;
using CollectionExtensions;
using WellaLio.Core.Data;
using WellaLio;
using WellaLio.Core.Data.Records;
using WellaLio.Infrastructure.Storage.Core.Domain;
using WellaLio.Storage.DTOs;

namespace Storage;

/// <summary>
/// Builds the memory entry of a record to be written: a header with the entry type and the values
/// the index table is built from, and the record's data object serialized as the payload. It is the
/// reverse of the block record enumerator, which reads the payload back by the header's entry type.
/// </summary>
internal static class RecordSerializer
{
    /// <summary>
    /// The entry type in the header and the DTO type must agree, because the reader picks the
    /// payload type by entry type. A record type with no case here throws NotSupportedException.
    /// </summary>
    public static EntrySource SerializeRecord(Record record, BlockSource serializer)
    {
        if (record is null)
            throw new ArgumentNullException(nameof(record));

        if (serializer is null)
            throw new ArgumentNullException(nameof(serializer));

        // The first matching case wins, so a record type deriving from another listed type must
        // come before it.
        switch (record)
        {
            case ReceiptRegistrationRequestRecord request:
            {
                var createDate = request.Request.Data.CreateDate;
                // The receipt number is keyed by the year and month of the request's creation date.
                var receiptNumberId = new ReceiptNumberId((Year)createDate.Year, (Month)createDate.Month, request.Request.Data.ReceiptNumber);
                // Requests carry the cash register code, UUIDs, ids and sending count that the
                // index table is built from. The success flag is null because only responses have
                // one.
                var header = new ReceiptRecord(EntryType2.ReceiptRegistrationRequest, createDate, request.GetCashRegisterCode(), null,
                    request.Request.Header.UUID, request.Request.Header.OriginUUID, request.Request.Id, request.Request.ExternalId,
                    request.Request.Header.SendingCount, receiptNumberId, null);
                return new EntrySource(header, serializer.Serialize(new ReceiptRegistrationRequestRecordDTO(request)));
            }

            case ReceiptRegistrationResponseRecord response:
            {
                // A response's header holds its request's UUID, which links it to the request in
                // the index. The code, ids and receipt number are left null.
                var header = new ReceiptRecord(EntryType2.ReceiptRegistrationResponse, response.CreateDate, null, response.Response.IsSuccessful,
                    response.Request.UUID, null, null, null, null, null, null);
                return new EntrySource(header, serializer.Serialize(new ReceiptRegistrationResponseRecordDTO(response)));
            }

            case LocationRegistrationRequestRecord request:
            {
                // Same as a receipt request, except that location requests have no receipt number
                // id.
                var header = new ReceiptRecord(EntryType2.LocationRegistrationRequest, request.Request.Data.CreateDate, request.GetCashRegisterCode(), null,
                    request.Request.Header.UUID, request.Request.Header.OriginUUID, request.Request.Id, request.Request.ExternalId,
                    request.Request.Header.SendingCount, null, null);
                return new EntrySource(header, serializer.Serialize(new LocationRegistrationRequestRecordDTO(request)));
            }

            case LocationRegistrationResponseRecord response:
            {
                var header = new ReceiptRecord(EntryType2.LocationRegistrationResponse, response.CreateDate, null, response.Response.IsSuccessful,
                    response.Request.UUID, null, null, null, null, null, null);
                return new EntrySource(header, serializer.Serialize(new LocationRegistrationResponseRecordDTO(response)));
            }

            case IdentityRecord identity:
            {
                // Identity and certificate entries are indexed only by entry type, date and cash
                // register code.
                var header = new ReceiptRecord(EntryType2.Identity, identity.CreateDate, identity.GetCashRegisterCode(), null,
                    null, null, null, null, null, null, null);
                return new EntrySource(header, serializer.Serialize(new IdentityRecordDTO(identity)));
            }

            case CertificateRecord certificate:
            {
                var header = new ReceiptRecord(EntryType2.Certificate, certificate.CreateDate, certificate.GetCashRegisterCode(), null,
                    null, null, null, null, null, null, null);
                return new EntrySource(header, serializer.Serialize(new CertificateRecordDTO(certificate)));
            }

            case BackupRecord backup:
            {
                // Backup and external communication entries carry only entry type and date; no
                // cash register code is indexed.
                var header = new ReceiptRecord(EntryType2.Backup, backup.CreateDate, null, null,
                    null, null, null, null, null, null, null);
                return new EntrySource(header, serializer.Serialize(new BackupRecordDTO(backup)));
            }

            case ExternalCommunicationRecord external:
            {
                var header = new ReceiptRecord(EntryType2.ExternalCommunication, external.CreateDate, null, null,
                    null, null, null, null, null, null, null);
                return new EntrySource(header, serializer.Serialize(new ExternalCommunicationRecordDTO(external)));
            }

            default:
                throw new NotSupportedException($"Records of type {record.GetType().Name} are not stored as memory entries.");
        }
    }
}
