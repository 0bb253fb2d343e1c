/*
 * Collects the outcome of comparing a registration request entry with stored ones. It holds the
 * ids of rows that clash on address, origin UUID, internal id, external id or receipt number,
 * along with flags for equality field by field and for the retry checks. From these, the derived
 * members report whether any clash exists, whether the request is identical field by field, and
 * which retry rules are broken.
 */
#nullable enable
using Messages;
using System.Collections.Generic;

namespace WellaLio.Storage.Indexing.Entities
{
    internal sealed class RegistrationRequestEntryValidationResult
    {
        /// <summary>
        /// Null and 0 both mean no duplicate, because the TryGet methods treat them alike.
        /// </summary>
        public int? EntryIdWithDuplicateAddress { get; set; }

        public int? EntryIdWithDuplicateOriginUUID { get; set; }

        public int? EntryIdWithDuplicateInternalId { get; set; }

        public int? EntryIdWithDuplicateExternalId { get; set; }

        public int? EntryIdWithDuplicateReceiptNumberId { get; set; }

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
        /// True as soon as any of the five duplicate ids is non-null and non-zero; the shared out
        /// variable is only a discard.
        /// </summary>
        public bool HasDuplicateProperties
        {
            get
            {
                int s;
                return TryGetEntryIdWithDuplicateAddress(out s) ||
                       TryGetEntryIdWithDuplicateOriginUUID(out s) ||
                       TryGetEntryIdWithDuplicateInternalId(out s) ||
                       TryGetEntryIdWithDuplicateExternalId(out s) ||
                       TryGetEntryIdWithDuplicateReceiptNumberId(out s);
            }
        }

        /// <summary>
        /// Only the eleven Equal flags count; IsRetryRequest and the two ValidRetry flags play no
        /// part, so an identical request can still fail the retry checks.
        /// </summary>
        public bool IsIdenticalRequest
        {
            get
            {
                return EqualAddress &&
                       EqualBlocksCount &&
                       EqualDate &&
                       EqualType &&
                       EqualInternalId &&
                       EqualExternalId &&
                       EqualUUID &&
                       EqualSendingCount &&
                       EqualReceiptNumber &&
                       EqualReceiptNumberMonth &&
                       EqualReceiptNumberYear;
            }
        }

        /// <summary>
        /// A retry must differ from the earlier request in address and UUID, must match it in type,
        /// internal and external id, and receipt number, month and year, and must pass the
        /// sending-count and processed checks; block count and date are not checked. Messages are
        /// yielded lazily, in this order, each time the sequence is enumerated, and an empty
        /// sequence means none of these rules is broken.
        /// </summary>
        public IEnumerable<string> GetRetryValidationErrors()
        {
            if (EqualAddress)
            {
                yield return Strings.RetryEqualAddress();
            }
            if (!EqualType)
            {
                yield return Strings.RetryTypeMismatch();
            }
            if (!EqualInternalId)
            {
                yield return Strings.RetryInternalIdMismatch();
            }
            if (!EqualExternalId)
            {
                yield return Strings.RetryExternalIdMismatch();
            }
            if (EqualUUID)
            {
                yield return Strings.RetryEqualUuid();
            }
            if (!ValidRetrySendingCount)
            {
                yield return Strings.RetryInvalidSendingCount();
            }
            if (!ValidRetryIsProcessed)
            {
                yield return Strings.RetryInvalidIsProcessed();
            }
            if (!EqualReceiptNumber)
            {
                yield return Strings.RetryReceiptNumberMismatch();
            }
            if (!EqualReceiptNumberMonth)
            {
                yield return Strings.RetryReceiptNumberMonthMismatch();
            }
            if (!EqualReceiptNumberYear)
            {
                yield return Strings.RetryReceiptNumberYearMismatch();
            }
        }

        /// <summary>
        /// An EntryIdWithDuplicateAddress of 5 gives id 5 and true, while null or 0 gives id 0 and
        /// false; the other four TryGet methods work the same way on their own fields.
        /// </summary>
        public bool TryGetEntryIdWithDuplicateAddress(out int id)
        {
            id = EntryIdWithDuplicateAddress ?? 0;
            return id != 0;
        }

        public bool TryGetEntryIdWithDuplicateOriginUUID(out int id)
        {
            id = EntryIdWithDuplicateOriginUUID ?? 0;
            return id != 0;
        }

        public bool TryGetEntryIdWithDuplicateInternalId(out int id)
        {
            id = EntryIdWithDuplicateInternalId ?? 0;
            return id != 0;
        }

        public bool TryGetEntryIdWithDuplicateExternalId(out int id)
        {
            id = EntryIdWithDuplicateExternalId ?? 0;
            return id != 0;
        }

        public bool TryGetEntryIdWithDuplicateReceiptNumberId(out int id)
        {
            id = EntryIdWithDuplicateReceiptNumberId ?? 0;
            return id != 0;
        }
    }
}
