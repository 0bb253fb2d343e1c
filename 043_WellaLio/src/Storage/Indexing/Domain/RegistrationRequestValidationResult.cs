/*
 * Holds flags from comparing a registration request with stored ones and combines them into three
 * verdicts. Each flag is a plain settable property filled in by a caller, and the verdicts are
 * recomputed on every read.
 */
using System.Diagnostics.CodeAnalysis;

namespace WellaLio.Storage.Indexing.Domain;

internal sealed class RegistrationRequestValidationResult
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
    public bool HasDuplicateProperties => DuplicateOriginUUID || DuplicateInternalId || DuplicateExternalId || DuplicateReceiptNumberId;
    /// <summary>
    /// True only when all eleven Equal flags are set. It needs EqualAddress while
    /// IsValidRetryRequest needs it cleared, so both can never be true at once.
    /// </summary>
    public bool IsIdentical => EqualAddress && EqualBlocksCount && EqualDate && EqualType && EqualInternalId && EqualExternalId && EqualUUID && EqualSendingCount && EqualReceiptNumber && EqualReceiptNumberMonth && EqualReceiptNumberYear;
    /// <summary>
    /// A valid retry must differ in address and UUID yet keep the type, both ids and every receipt
    /// number part. Equality of BlocksCount, Date and SendingCount is not consulted here.
    /// </summary>
    public bool IsValidRetryRequest => IsRetryRequest && !EqualAddress && EqualType && EqualInternalId && EqualExternalId && !EqualUUID && ValidRetrySendingCount && ValidRetryIsProcessed && EqualReceiptNumber && EqualReceiptNumberMonth && EqualReceiptNumberYear;
}
