using System;
using App.Printing.Storage;
using WellaLio;
using Replies;
using Storage;
using WellaLio.Core.Data;

namespace Commands;

internal static class ModelExtensions
{
    /// <summary>
    /// entry.Date holds UTC ticks as written by ToUtcTicks.
    /// </summary>
    public static DateTimeOffset GetDate(this DatedEntry entry)
    {
        return TimestampConversion.FromUtcTicks(entry.Date);
    }

    public static ORPCode GetOrpCode(this RegistrationBase registration)
    {
        return (ORPCode)registration.CashRegisterCode;
    }

    /// <summary>
    /// Guid.Parse throws on a null or malformed UUID, so callers need a valid stored string.
    /// </summary>
    public static Guid GetRequestUuid(this RegistrationBase registration)
    {
        return ParseGuid(registration.UUID);
    }

    static Guid ParseGuid(string uuid)
    {
        return Guid.Parse(uuid);
    }

    public static Guid GetOriginGuid(this RegistrationBase registration)
    {
        return ParseGuid(registration.OriginUUID);
    }

    public static Guid GetInternalGuid(this RegistrationBase registration)
    {
        return Guid.Parse(registration.InternalId);
    }

    /// <summary>
    /// A missing external id gives null instead of an exception.
    /// </summary>
    public static ID? GetExternalId(this RegistrationBase registration)
    {
        return
            registration.ExternalId is string id
                ? new ID(id)
                : null;
    }

    public static uint GetSendingCount(this RegistrationBase registration)
    {
        return registration.SendingCount;
    }

    public static bool GetIsProcessed(this ResponseBase response)
    {
        return response.IsProcessed;
    }

    /// <summary>
    /// Throws when RequestUUID is null or not a GUID.
    /// </summary>
    public static Guid GetRequestUuidOfResponse(this ResponseBase response)
    {
        return ParseGuid(response.RequestUUID);
    }

    /// <summary>
    /// Returns a <see cref="ReceiptNumberId"/> instance that that is
    /// constructed from the specified <see cref="ReceiptRequestEntry"/> instance.
    /// </summary>
    /// 
    /// <param name="dbEntity">
    /// The data-base entity from which the <see
    /// cref="ReceiptNumberId"/> instance is to be constructed.
    /// </param>
    /// 
    /// <exception cref="ArgumentNullException">
    /// <paramref name="dbEntity"/> is <see langword="null"/>.
    /// </exception>
    /// 
    /// <exception cref="ArgumentOutOfRangeException">
    /// One or more receipt number identifier components of the entity are out
    /// of the valid range.
    /// </exception>
    public static ReceiptNumberId GetReceiptNumberId(this ReceiptRequestEntry dbEntity)
    {
        if (dbEntity is null)
        {
            throw new ArgumentNullException(
                nameof(dbEntity));
        }

        // Year and month are cast separately; the documented ArgumentOutOfRangeException comes
        // from building the id with out-of-range parts.
        ReceiptNumber number = dbEntity.GetReceiptNumber();

        return new(
            year: (Year)dbEntity.ReceiptNumberYear,
            month: (Month)dbEntity.ReceiptNumberMonth,
            number: number);
    }

    /// <summary>
    /// Returns a <see cref="ReceiptId"/> instance that that is constructed
    /// from the specified <see cref="ReceiptRequestEntry"/> instance.
    /// </summary>
    /// 
    /// <param name="dbEntity">
    /// The data-base entity from which the <see cref="ReceiptId"/> instance is
    /// to be constructed.
    /// </param>
    /// 
    /// <exception cref="ArgumentNullException">
    /// <paramref name="dbEntity"/> is <see langword="null"/>.
    /// </exception>
    /// 
    /// <exception cref="ArgumentOutOfRangeException">
    /// One or more receipt number identifier components of the entity are out
    /// of the valid range.
    /// </exception>
    public static ReceiptId GetReceiptId(this ReceiptRequestEntry dbEntity)
    {
        // Null dbEntity is rejected inside GetReceiptNumberId before any field is read.
        ReceiptNumberId numberId = dbEntity.GetReceiptNumberId();

        return new(
            orpCode: (ORPCode)dbEntity.CashRegisterCode,
            numberId: numberId);
    }

    /// <summary>
    /// Returns a <see cref="ReceiptNumber"/> instance that that is constructed
    /// from the specified <see cref="ReceiptRequestEntry"/> instance.
    /// </summary>
    /// 
    /// <param name="dbEntity">
    /// The data-base entity from which the <see cref="ReceiptNumber"/>
    /// instance is to be constructed.
    /// </param>
    public static ReceiptNumber GetReceiptNumber(this ReceiptRequestEntry dbEntity)
    {
        return (ReceiptNumber)dbEntity.ReceiptNumber;
    }
}
