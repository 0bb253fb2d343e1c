using WellaLio;
using WellaLio.Core.Data;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Client.DTOs
{
    /// <summary>
    /// Known API error codes.
    /// </summary>
    public enum ApiErrorCodes
    {
        /// <summary>
        /// Default value for the unknown garleLia API error code. 
        /// </summary>
        Unknown,

        /// <summary>
        /// Internal error.
        /// </summary>
        GeneralError = -100,

        /// <summary>
        /// garleLia is temporarily frozen because we've made too many failed login attempts.
        /// </summary>
        ClientLocked = -101,

        /// <summary>
        /// Operation was requested too late/early. Operation request times must not be
        /// further than ±4 hours from current time in POS. 
        /// </summary>
        InvalidTime = -102,

        /// <summary>
        /// Invalid receipt number. This could happen if you register a correction receipt
        /// before any of the past within the same day or if the DSN was not incremented.
        /// </summary>
        InvalidReceiptNumber = -103,

        /// <summary>
        /// Receipt not found. This could happen if you try to copy a non-existing receipt.
        /// </summary>
        ReceiptNotFound = -104,

        /// <summary>
        /// Identity not found.
        /// </summary>
        IdentityNotFound = -201,

        /// <summary>
        /// Internal error while processing the certificate. This could happen if there is some
        /// unforseen error in the OS API calls.
        /// </summary>
        CertificateError = -300,

        /// <summary>
        /// Certificate is not installed.
        /// </summary>
        CertificateNotFound = -301,

        /// <summary>
        /// Installed certificate is expired.
        /// </summary>
        CertificateExpired = -302,

        /// <summary>
        /// Internal storage involved error. This could happen if there is some
        /// unforseen error in the OS API calls.
        /// </summary>
        StorageError = -400,

        /// <summary>
        /// Storage doesn not have enough free disk space.
        /// </summary>
        StorageInsufficientSpace = -401,

        /// <summary>
        /// Storage is initialized for another DIC.
        /// </summary>
        StorageDICMismatch = -402,

        /// <summary>
        /// Storage already contains a receipt with this external ID.
        /// </summary>
        StorageDuplicateKey = -403,

        /// <summary>
        /// (Default) printer could not be initialized. This could happen if there is some
        /// unforseen error in the OS API calls.
        /// </summary>
        PrinterError = -500,

        /// <summary>
        /// (Default) printer is not installed.
        /// </summary>
        PrinterNotFound = -501,
    }
}
