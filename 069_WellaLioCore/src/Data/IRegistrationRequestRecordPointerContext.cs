/*
 * Synchronously readable metadata of a registration request record: its type, several identifiers,
 * the creation date, the cash register code, an optional receipt number and the sending count.
 */
using System;

namespace WellaLio.Core.Data
{
    public interface IRegistrationRequestRecordPointerContext
    {
        RegistrationType Type { get; }

        Guid Id { get; }

        ID ExternalId { get; }

        Guid UUID { get; }

        Guid OriginUUID { get; }

        DateTimeOffset CreateDate { get; }

        ORPCode CashRegisterCode { get; }

        ReceiptNumber? ReceiptNumber { get; }

        uint SendingCount { get; }
    }
}
