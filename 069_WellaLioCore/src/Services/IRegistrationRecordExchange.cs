/*
 * Declares read-only views of a stored registration request and its response, and a pointer that
 * pairs them. The exchange context groups a request context with a response context. The exchange
 * pointer extends IDataPointer, with that context and RegistrationRecordExchange as its type
 * arguments, and exposes separate request and response pointers.
 */
using System;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;

namespace WellaLio.Core.Services
{
    public interface IRegistrationRecordExchangeContext
    {
        IRegistrationRequestRecordPointerContext Request { get; }
        IRegistrationResponseRecordPointerContext Response { get; }
    }

    public interface IRegistrationRecordExchangePointer : IDataPointer<IRegistrationRecordExchangeContext, RegistrationRecordExchange>
    {
        IRegistrationRequestRecordPointer Request { get; }

        IRegistrationResponseRecordPointer Response { get; }
    }

    /// <summary>
    /// The response context refers back to its request through RequestId, RequestExternalId,
    /// RequestUUID and RequestOriginUUID, which match the request context's Id, ExternalId, UUID
    /// and OriginUUID.
    /// </summary>
    public interface IRegistrationResponseRecordPointerContext
    {
        RegistrationType Type { get; }
        Guid RequestId { get; }

        ID RequestExternalId { get; }

        Guid RequestUUID { get; }

        Guid RequestOriginUUID { get; }

        DateTimeOffset CreateDate { get; }

        ORPCode CashRegisterCode { get; }

        Boolean IsProcessed { get; }
    }

    public interface IRegistrationRequestRecordPointerContext
    {
        RegistrationType Type { get; }
        Guid Id { get; }

        ID ExternalId { get; }

        Guid UUID { get; }

        Guid OriginUUID { get; }

        DateTimeOffset CreateDate { get; }

        ORPCode CashRegisterCode { get; }

        /// <summary>
        /// ReceiptNumber is nullable, so a request context may carry none.
        /// </summary>
        ReceiptNumber? ReceiptNumber { get; }

        UInt32 SendingCount { get; }
    }
}
