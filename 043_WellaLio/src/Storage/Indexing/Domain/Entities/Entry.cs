/*
 * Holds the outcome of comparing an incoming registration request or response with stored entries,
 * as separate boolean flags that callers set one at a time. Read-only properties combine those
 * flags into verdicts at the moment they are read, so nothing is cached and the flags can be set
 * in any order. A third type carries plain identifiers for one batch item.
 */
namespace WellaLio.Storage.Indexing.Domain.Entities
{
    internal sealed class RegistrationRequestEntryValidationResult
    {
        public bool DuplicateOriginUUID { get; set; }

        public bool DuplicateInternalId { get; set; }

        public bool DuplicateExternalId { get; set; }

        public bool DuplicateReceiptNumberId { get; set; }

        public bool IsRetryRequest { get; set; }

        public bool EqualAddress { get; set; }

        public bool EqualBlocksCount { get; set; }

        public bool EqualDate { get; set; }

        public bool EqualType { get; set; }

        public bool EqualInternalId { get; set; }

        public bool EqualExternalId { get; set; }

        public bool EqualUUID { get; set; }

        public bool EqualSendingCount { get; set; }

        public bool EqualReceiptNumber { get; set; }

        public bool EqualReceiptNumberMonth { get; set; }

        public bool EqualReceiptNumberYear { get; set; }

        public bool ValidRetrySendingCount { get; set; }

        public bool ValidRetryIsProcessed { get; set; }

        /// <summary>
        /// This is true as soon as any one of the four duplicate flags is set. With every flag left
        /// at its default of false, it is false.
        /// </summary>
        public bool HasDuplicateProperties => DuplicateOriginUUID || DuplicateInternalId || DuplicateExternalId || DuplicateReceiptNumberId;

        /// <summary>
        /// This requires all eleven Equal flags. IsRetryRequest and the two ValidRetry flags play
        /// no part, so a retry flag being set does not stop a request from counting as identical.
        /// </summary>
        public bool IsIdenticalRequest => EqualAddress
            && EqualBlocksCount
            && EqualDate
            && EqualType
            && EqualInternalId
            && EqualExternalId
            && EqualUUID
            && EqualSendingCount
            && EqualReceiptNumber
            && EqualReceiptNumberMonth
            && EqualReceiptNumberYear;

        /// <summary>
        /// This requires EqualAddress and EqualUUID to be false, while IsIdenticalRequest requires
        /// both to be true. A single result can therefore never be both identical and a valid
        /// retry. Blocks count, date and sending count equality are not checked here;
        /// ValidRetrySendingCount stands in for the sending count.
        /// </summary>
        public bool IsValidRetryRequest => IsRetryRequest
            && !EqualAddress
            && EqualType
            && EqualInternalId
            && EqualExternalId
            && !EqualUUID
            && ValidRetrySendingCount
            && ValidRetryIsProcessed
            && EqualReceiptNumber
            && EqualReceiptNumberMonth
            && EqualReceiptNumberYear;
    }

    internal sealed class RegistrationResponseEntryValidationResult
    {
        public bool ExistsWithRequestUUID { get; set; }

        public bool EqualAddress { get; set; }

        public bool EqualBlocksCount { get; set; }

        public bool EqualDate { get; set; }

        public bool EqualType { get; set; }

        public bool EqualIsProcessed { get; set; }

        /// <summary>
        /// This is false whenever ExistsWithRequestUUID is false, even if every Equal flag is true.
        /// </summary>
        public bool IsIdenticalResponse => ExistsWithRequestUUID 
            && EqualAddress
            && EqualBlocksCount
            && EqualDate
            && EqualType
            && EqualIsProcessed;
    }

    internal sealed class DuplicateRegistrationBatchIsProcessedValidationResult
    {
        public string RequestUUID { get; set; }

        public string OriginUUID { get; set; }

        /// <summary>
        /// This is nullable, so an instance can carry both UUIDs with no response id set.
        /// </summary>
        public int? ResponseId { get; set; }
    }
}
