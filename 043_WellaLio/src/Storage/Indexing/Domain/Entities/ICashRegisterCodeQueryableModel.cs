/*
 * Small interfaces, each exposing one or a few columns that an indexed entry can be filtered on:
 * cash register code, date, memory address and block count, receipt number parts, registration
 * ids, processed flag, sending count and type.
 */
using WellaLio.Core.Data;

namespace WellaLio.Storage.Indexing.Domain.Entities
{
    interface ICashRegisterCodeQueryableModel
    {
        string CashRegisterCode { get; }
    }

    interface IDateQueryableModel
    {
        long Date { get; }
    }

    interface IMemoryQueryableModel
    {
        uint Address { get; }

        uint BlocksCount { get; }
    }

    interface IReceiptIdQueryableModel
    {
        /// <summary>
        /// Unlike the other members in this file, the receipt number parts are settable.
        /// </summary>
        uint ReceiptNumber { get; set; }

        byte ReceiptNumberMonth { get; set; }

        ushort ReceiptNumberYear { get; set; }
    }

    interface IRegistrationExternalIdQueryableModel
    {
        string ExternalId { get; }
    }

    interface IRegistrationInternalIdQueryableModel
    {
        string InternalId { get; }
    }

    interface IRegistrationIsProcessedQueryableModel
    {
        /// <summary>
        /// Nullable, so a model can report processed, unprocessed or neither.
        /// </summary>
        bool? IsProcessed { get; }
    }

    interface IRegistrationOriginUuidQueryableModel
    {
        string OriginUUID { get; }
    }

    interface IRegistrationSendingCountQueryableModel
    {
        uint SendingCount { get; }
    }

    interface IRegistrationTypeQueryableModel
    {
        RegistrationType Type { get; }
    }

    interface IRegistrationUuidQueryableModel
    {
        string UUID { get; }
    }
}
