/*
 * Holds boolean results of comparing a receipt request with stored entries, and combines them into
 * three verdicts: whether any identifier is duplicated, whether the entry is identical, and
 * whether it is an acceptable retry. Callers set the flags; the derived properties only read them.
 */
namespace Commands;

internal sealed class ReceiptDuplicateFlags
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
    /// True when any one of the four Duplicate flags is set; the Equal and Valid flags play no
    /// part.
    /// </summary>
    public bool HasDuplicateProperties
    {
        get
        {
            return
                DuplicateOriginUUID ||
                DuplicateInternalId ||
                DuplicateExternalId ||
                DuplicateReceiptNumberId;
        }
    }

    /// <summary>
    /// Requires all eleven Equal flags, including EqualAddress and EqualUUID; IsRetryRequest and
    /// the Valid flags are ignored.
    /// </summary>
    public bool IsIdentical
    {
        get
        {
            return
                EqualAddress &&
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
    /// Requires the address and UUID to differ, so it can never be true while IsIdentical is.
    /// BlocksCount, date and SendingCount equality are not consulted; an entry at a new address
    /// with a new UUID, matching type, ids and receipt number, and both ValidRetry flags set
    /// qualifies even if its date differs.
    /// </summary>
    public bool IsValidRetryRequest
    {
        get
        {
            return
                IsRetryRequest &&
                !EqualAddress &&
                EqualType &&
                EqualInternalId &&
                EqualExternalId &&
                !EqualUUID &&
                ValidRetrySendingCount &&
                ValidRetryIsProcessed &&
                EqualReceiptNumber &&
                EqualReceiptNumberMonth &&
                EqualReceiptNumberYear;
        }
    }
}
