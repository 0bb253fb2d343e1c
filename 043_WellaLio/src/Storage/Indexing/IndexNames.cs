/*
 * Constant index names, each built with nameof so its value is exactly its own identifier, and
 * renaming a constant changes the stored name too. The constants are grouped by the record kind
 * they index: addresses, then requests, then responses. The class holds only constants and no
 * state.
 */
namespace WellaLio.Storage.Indexing
{
    internal sealed class IndexNames
    {
        /// <summary>
        /// Names for the address-kind indexes.
        /// </summary>
        public const string BackupAddress = nameof(BackupAddress);
        public const string CertificateAddress = nameof(CertificateAddress);
        public const string IdentityAddress = nameof(IdentityAddress);
        public const string UnknownAddress = nameof(UnknownAddress);

        /// <summary>
        /// Names for indexes over request records.
        /// </summary>
        public const string RequestId = nameof(RequestId);
        public const string RequestAddress = nameof(RequestAddress);
        public const string RequestUuid = nameof(RequestUuid);
        public const string RequestOriginUuidSendingCount = nameof(RequestOriginUuidSendingCount);
        public const string RequestOriginUuidIsProcessed = nameof(RequestOriginUuidIsProcessed);
        public const string RequestOriginUuidIsProcessedUuid= nameof(RequestOriginUuidIsProcessedUuid);
        public const string RequestOrpOriginUuidIsProcessedSendingCountAddress= nameof(RequestOrpOriginUuidIsProcessedSendingCountAddress);
        public const string RequestOrpInternalIdSendingCount = nameof(RequestOrpInternalIdSendingCount);
        public const string RequestOrpExternalIdSendingCount = nameof(RequestOrpExternalIdSendingCount);
        public const string RequestOrpReceiptNumberMonthYearSendingCount = nameof(RequestOrpReceiptNumberMonthYearSendingCount);
        public const string RequestOrpTypeAddress = nameof(RequestOrpTypeAddress);

        /// <summary>
        /// Names for indexes over response records.
        /// </summary>
        public const string ResponseId = nameof(ResponseId);
        public const string ResponseRequestUuid = nameof(ResponseRequestUuid);
        public const string ResponseAddress = nameof(ResponseAddress);
        public const string ResponseOrpTypeAddress = nameof(ResponseOrpTypeAddress);
    }
}
