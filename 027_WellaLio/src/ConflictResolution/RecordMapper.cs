/*
 * Converts stored record objects into storage index entries. ConvertRecord tests a record's
 * runtime type and hands it to one typed mapper. Each mapper turns a creation date into UTC ticks
 * through TimestampConversion and copies the identifying fields, leaving Id, Address and
 * BlocksCount at zero. BuildReceiptEntry builds a receipt request entry through fluent With calls
 * instead of an object initializer.
 */
using App.Printing.Storage;
using BlockStorage;
using CashRegister;
using Commands;
using Exchange;
using WellaLio;
using Replies;
using VatRates;
using WellaLio.Core.Data.Records;

namespace ConflictResolution;

internal sealed class RecordMapper
{
    /// <summary>
    /// Types are tested in order and the first match wins, so for a record matching several tests
    /// the earlier branch decides; a null record or one of any unlisted type falls through to the
    /// ArgumentOutOfRangeException, since an is-pattern never matches null.
    /// </summary>
    public static StorageEntry ConvertRecord(Record model)
    {
        if (model is ReceiptRegistrationRequestRecord receiptRequestRecord)
        {
            return ToReceiptRequest(receiptRequestRecord);
        }
        if (model is ReceiptRegistrationResponseRecord receiptResponseRecord)
        {
            return ToReceiptResponse(receiptResponseRecord);
        }
        
        if (model is LocationRegistrationRequestRecord locationRequestRecord)
        {
            return ToLocationRequest(locationRequestRecord);
        }
        if (model is LocationRegistrationResponseRecord locationResponseRecord)
        {
            return ToLocationResponse(locationResponseRecord);
        }
        
        if (model is CertificateRecord certificateRecord)
        {
            return ToCertificate(certificateRecord);
        }
        if (model is IdentityRecord identityRecord)
        {
            return ToIdentity(identityRecord);
        }
        if (model is RecordSummary recordSummary)
        {
            return ToBasicEntry(recordSummary);
        }
        
        throw new ArgumentOutOfRangeException(nameof(model));
    }
    
    internal static ReceiptRequestEntry ToReceiptRequest(ReceiptRegistrationRequestRecord record)
    {
        // The date comes from the request data here, whereas the response mappers read CreateDate
        // from the record itself.
        var date = record.Request.Data.CreateDate;
        
        var utcTicks = TimestampConversion.ToUtcTicks(date);
        var cashRegisterCode = record.GetCashRegisterCode();
        // Year and month come from the creation date and the number from the request; for example,
        // a request created in month 3 of year Y with receipt number 15 yields Year Y, Month 3,
        // Number 15, stored below as ReceiptNumberYear, ReceiptNumberMonth and ReceiptNumber.
        var receiptId = new ReceiptNumberId(
            (Year)date.Year,
            (Month)date.Month,
            record.Request.Data.ReceiptNumber);
        
        return new ReceiptRequestEntry()
        {
            Id = 0, // Id is unassigned.
            Address = 0, // Address is unassigned.
            BlocksCount = 0,
            Date = utcTicks,
            CashRegisterCode = (string)cashRegisterCode,
            InternalId = record.Request.Id.ToString(),
            ExternalId = (string)record.Request.ExternalId,
            SendingCount = record.Request.Header.SendingCount,
            UUID = record.Request.Header.UUID.ToString(),
            OriginUUID = record.Request.Header.OriginUUID.ToString(),
            ReceiptNumber = (uint)receiptId.Number,
            ReceiptNumberMonth = receiptId.Month.ToByte(),
            ReceiptNumberYear = receiptId.Year.ToUInt16()
        };
    }
    
    internal static ReceiptResponse ToReceiptResponse(ReceiptRegistrationResponseRecord record)
    {
        // Unlike the request mappers, the date is taken from the record rather than from request
        // data.
        var date = record.CreateDate;
        
        var utcTicks = TimestampConversion.ToUtcTicks(date);
        
        // Request is left null, so the entry links to its request only through RequestUUID as a
        // string.
        return new ReceiptResponse()
        {
            Id = 0, // Id is unassigned.
            Address = 0, // Address is unassigned.
            BlocksCount = 0,
            Date = utcTicks,
            IsProcessed = record.Response.IsSuccessful,
            RequestUUID = record.Request.UUID.ToString(),
            Request = null
        };
    }
    
    /// <summary>
    /// Same field mapping as ToReceiptRequest except that no receipt number fields are filled.
    /// </summary>
    internal static LocationRegistration ToLocationRequest(LocationRegistrationRequestRecord record)
    {
        var date = record.Request.Data.CreateDate;
        
        var utcTicks = TimestampConversion.ToUtcTicks(date);
        var cashRegisterCode = record.GetCashRegisterCode();
        
        return new LocationRegistration()
        {
            Id = 0, // Id is unassigned.
            Address = 0, // Address is unassigned.
            BlocksCount = 0,
            Date = utcTicks,
            CashRegisterCode = (string)cashRegisterCode,
            InternalId = record.Request.Id.ToString(),
            ExternalId = (string)record.Request.ExternalId,
            SendingCount = record.Request.Header.SendingCount,
            UUID = record.Request.Header.UUID.ToString(),
            OriginUUID = record.Request.Header.OriginUUID.ToString()
        };
    }
    
    /// <summary>
    /// Same as ToReceiptResponse, but this entry type gets no Request assignment.
    /// </summary>
    internal static LocationResponse ToLocationResponse(LocationRegistrationResponseRecord record)
    {
        var date = record.CreateDate;
        
        var utcTicks = TimestampConversion.ToUtcTicks(date);
        
        return new LocationResponse()
        {
            Id = 0, // Id is unassigned.
            Address = 0, // Address is unassigned.
            BlocksCount = 0,
            Date = utcTicks,
            IsProcessed = record.Response.IsSuccessful,
            RequestUUID = record.Request.UUID.ToString()
        };
    }

    /// <summary>
    /// Only the date and the cash register code carry over into the entry.
    /// </summary>
    internal static ShiftReportEntry ToIdentity(IdentityRecord record)
    {
        var date = record.CreateDate;
        
        var utcTicks = TimestampConversion.ToUtcTicks(date);
        var cashRegisterCode = record.GetCashRegisterCode();
        
        return new ShiftReportEntry()
        {
            Id = 0, // Id is unassigned.
            Address = 0, // Address is unassigned.
            BlocksCount = 0,
            Date = utcTicks,
            CashRegisterCode = (string)cashRegisterCode
        };
    }
    
    /// <summary>
    /// Like ToIdentity, only the date and the cash register code carry over.
    /// </summary>
    internal static DailyReportEntry ToCertificate(CertificateRecord record)
    {
        var date = record.CreateDate;
        
        var utcTicks = TimestampConversion.ToUtcTicks(date);
        var cashRegisterCode = record.GetCashRegisterCode();

        return new DailyReportEntry()
        {
            Id = 0, // Id is unassigned.
            Address = 0, // Address is unassigned.
            BlocksCount = 0,
            Date = utcTicks,
            CashRegisterCode = (string)cashRegisterCode
        };
    }
    
    /// <summary>
    /// Serves RecordSummary, the last type ConvertRecord tests; only the date is copied, with no
    /// cash register code.
    /// </summary>
    internal static DefaultMemoryEntry ToBasicEntry(RecordSummary summary)
    {
        var date = summary.CreateDate;
        
        var utcTicks = TimestampConversion.ToUtcTicks(date);

        return new DefaultMemoryEntry()
        {
            Id = 0, // Id is unassigned.
            Address = 0, // Address is unassigned.
            BlocksCount = 0,
            Date = utcTicks
        };
    }

    /// <summary>
    /// Unlike the other mappers, this one rejects null up front. It reads the date from
    /// record.CreateDate rather than the request data, and derives the receipt number through
    /// ToReceiptNumberId. Id, Address and BlocksCount keep whatever the ReceiptRequestEntry
    /// constructor sets.
    /// </summary>
    internal static ReceiptRequestEntry BuildReceiptEntry(ReceiptRegistrationRequestRecord record)
    {
        if (record is null)
        {
            throw new ArgumentNullException(nameof(record));
        }
        
        var receiptId = record.Request.Data.ToReceiptNumberId();
        
        return new ReceiptRequestEntry()
            .WithReceiptCashRegisterCode(record.GetCashRegisterCode())
            .WithDate(record.CreateDate)
            .WithExternalId(record.Request.ExternalId)
            .WithInternalId(record.Request.Id)
            .WithOriginUuid(record.Request.Header.OriginUUID)
            .WithReceiptNumber(receiptId)
            .WithSendingCount(record.Request.Header.SendingCount)
            .WithUuid(record.Request.Header.UUID);
    }
}
