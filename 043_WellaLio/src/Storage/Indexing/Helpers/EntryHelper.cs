/*
 * Maps storage records to index entries. The public Create dispatches on the record's runtime type
 * to a typed overload. Each overload fills the date, cash register code and identifiers from the
 * record and leaves Id, Address and BlocksCount at zero. A separate builder-style method produces
 * a receipt request entry through setter extensions instead of an object initializer.
 */
using System;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Records;
using WellaLio.Core.Extensions;
using WellaLio.Infrastructure.Storage.Core.Domain;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Domain.Extensions;
using WellaLio.Storage.Indexing.Domain.Helpers;

namespace WellaLio.Storage.Indexing.Helpers;

internal sealed class EntryHelper
{
    /// <summary>
    /// Type checks run in order and the first match wins. A null record or any unlisted record type
    /// falls through to NotImplementedException, so a new record kind needs its own branch here.
    /// </summary>
    public static Entry Create(Record record)
    {
        if (record is ReceiptRegistrationRequestRecord receiptRegistrationRequestRecord)
        {
            return Create(receiptRegistrationRequestRecord);
        }
        if (record is ReceiptRegistrationResponseRecord receiptRegistrationResponseRecord)
        {
            return Create(receiptRegistrationResponseRecord);
        }
        if (record is LocationRegistrationRequestRecord locationRegistrationRequestRecord)
        {
            return Create(locationRegistrationRequestRecord);
        }
        if (record is LocationRegistrationResponseRecord locationRegistrationResponseRecord)
        {
            return Create(locationRegistrationResponseRecord);
        }
        if (record is CertificateRecord certificateRecord)
        {
            return Create(certificateRecord);
        }
        if (record is IdentityRecord identityRecord)
        {
            return Create(identityRecord);
        }
        if (record is BackupRecord backupRecord)
        {
            return Create(backupRecord);
        }
        throw new NotImplementedException();
    }
    internal static ReceiptRegistrationRequestEntry Create(ReceiptRegistrationRequestRecord record)
    {
        // The request data's create date feeds both Date and the receipt number id, so the stored
        // year and month come from the same value as Date.
        var createDate = record.Request.Data.CreateDate;

        var longDate = DateToLongConverter.Convert(createDate);
        var crc = record.GetCashRegisterCode();
        var receiptNumberId = new ReceiptNumberId((Year)createDate.Year, (Month)createDate.Month, record.Request.Data.ReceiptNumber);

        // Id, Address and BlocksCount stay zero, and nothing in this class assigns them. The
        // receipt number is cast to uint, and the month and year are narrowed through ToByte and
        // ToUInt16.
        return new ReceiptRegistrationRequestEntry
        {
            Id = 0,
            Address = 0,
            BlocksCount = 0,
            Date = longDate,
            CashRegisterCode = (string)crc,
            InternalId = record.Request.Id.ToString(),
            ExternalId = (string)record.Request.ExternalId,
            SendingCount = record.Request.Header.SendingCount,
            UUID = record.Request.Header.UUID.ToString(),
            OriginUUID = record.Request.Header.OriginUUID.ToString(),
            ReceiptNumber = (uint)receiptNumberId.Number,
            ReceiptNumberMonth = receiptNumberId.Month.ToByte(),
            ReceiptNumberYear = receiptNumberId.Year.ToUInt16()
        };
    }
    internal static ReceiptRegistrationResponseEntry Create(ReceiptRegistrationResponseRecord record)
    {
        // Unlike the request overloads, the date here comes from the record itself rather than
        // from the request data.
        var longDate = DateToLongConverter.Convert(record.CreateDate);

        // The entry links to its request only by the request UUID string. The Request reference is
        // set to null, and IsProcessed copies the response's success flag.
        return new ReceiptRegistrationResponseEntry
        {
            Id = 0,
            Address = 0,
            BlocksCount = 0,
            Date = longDate,
            IsProcessed = record.Response.IsSuccessful,
            RequestUUID = record.Request.UUID.ToString(),
            Request = null
        };
    }
    internal static LocationRegistrationRequestEntry Create(LocationRegistrationRequestRecord record)
    {
        var createDate = record.Request.Data.CreateDate;

        var longDate = DateToLongConverter.Convert(createDate);
        var crc = record.GetCashRegisterCode();

        // Same fields as the receipt request entry, without the receipt number id.
        return new LocationRegistrationRequestEntry
        {
            Id = 0,
            Address = 0,
            BlocksCount = 0,
            Date = longDate,
            CashRegisterCode = (string)crc,
            InternalId = record.Request.Id.ToString(),
            ExternalId = (string)record.Request.ExternalId,
            SendingCount = record.Request.Header.SendingCount,
            UUID = record.Request.Header.UUID.ToString(),
            OriginUUID = record.Request.Header.OriginUUID.ToString(),
        };
    }
    internal static LocationRegistrationResponseEntry Create(LocationRegistrationResponseRecord record)
    {
        var longDate = DateToLongConverter.Convert(record.CreateDate);

        // Built like the receipt response entry, but without assigning a Request reference.
        return new LocationRegistrationResponseEntry
        {
            Id = 0,
            Address = 0,
            BlocksCount = 0,
            Date = longDate,
            IsProcessed = record.Response.IsSuccessful,
            RequestUUID = record.Request.UUID.ToString(),
        };
    }
    /// <summary>
    /// Identity and certificate entries keep only the date and cash register code, and backup
    /// entries below keep only the date.
    /// </summary>
    internal static IdentityEntry Create(IdentityRecord record)
    {
        var longDate = DateToLongConverter.Convert(record.CreateDate);
        var crc = record.GetCashRegisterCode();

        return new IdentityEntry
        {
            Id = 0,
            Address = 0,
            BlocksCount = 0,
            Date = longDate,
            CashRegisterCode = (string)crc,
        };
    }
    internal static CertificateEntry Create(CertificateRecord record)
    {
        var longDate = DateToLongConverter.Convert(record.CreateDate);
        var crc = record.GetCashRegisterCode();

        return new CertificateEntry
        {
            Id = 0,
            Address = 0,
            BlocksCount = 0,
            Date = longDate,
            CashRegisterCode = (string)crc,
        };
    }
    internal static BackupEntry Create(BackupRecord record)
    {
        var longDate = DateToLongConverter.Convert(record.CreateDate);

        return new BackupEntry
        {
            Id = 0,
            Address = 0,
            BlocksCount = 0,
            Date = longDate,
        };
    }

    internal static ReceiptRegistrationRequestEntry
        CreateReceiptRegistrationRequestEntry(ReceiptRegistrationRequestRecord record)
    {
        // Only this method guards against null; the typed Create overloads dereference record at
        // once.
        if (record is null)
        {
            throw new ArgumentNullException(nameof(record));
        }

        // The date here comes from record.CreateDate, whereas Create for the same record type
        // reads Request.Data.CreateDate, so their Date values can differ when those dates differ.
        // Id, Address and BlocksCount are not set here.
        var receiptNumberId = record.Request.Data.GetReceiptNumberId();
        return new ReceiptRegistrationRequestEntry()
            .SetCashRegisterCode(record.GetCashRegisterCode())
            .SetDate(record.CreateDate)
            .SetExternalId(record.Request.ExternalId)
            .SetInternalId(record.Request.Id)
            .SetOriginUUID(record.Request.Header.OriginUUID)
            .SetReceiptNumberId(receiptNumberId)
            .SetSendingCount(record.Request.Header.SendingCount)
            .SetUUID(record.Request.Header.UUID);
    }
}
