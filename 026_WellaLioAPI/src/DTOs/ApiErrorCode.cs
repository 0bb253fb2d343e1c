namespace WellaLio.API.DTOs
{
    /// <summary>
    /// Specifies the error code of various types of API errors.
    /// </summary>
    public enum ApiErrorCode
    {
        #region General
        /// <summary>
        /// Zero is the default value of the enum; the converter maps it to the general problem
        /// type.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Represents a general, non-recoverable error.
        /// </summary>
        GeneralError = -100,
        /// <summary>
        /// The cash register device is locked.
        /// </summary>
        ClientLocked = -101,
        /// <summary>
        /// Provided time (e.g. certificate timestamp) is invalid.
        /// </summary>
        InvalidTime = -102,
        /// <summary>
        /// Receipt number is invalid.
        /// </summary>
        InvalidReceiptNumber = -103,
        /// <summary>
        /// Receipt has not been registered.
        /// </summary>
        ReceiptNotFound = -104,
        /// <summary>
        /// Operation (e.g. registration) is forbidden in this environment.
        /// </summary>
        InvalidGarleLiaEnvironment = -105,
        #endregion

        #region Identity
        /// <summary>
        /// Invalid cash register code is provided.
        /// </summary>
        IdentityNotFound = -201,
        #endregion

        #region Certificates
        /// <summary>
        /// Represents a general certificate error.
        /// </summary>
        CertificateError = -300,
        /// <summary>
        /// The certificate is not found in the storage.
        /// </summary>
        CertificateNotFound = -301,
        /// <summary>
        /// The certificate has expired.
        /// </summary>
        CertificateExpired = -302,
        #endregion

        #region Storage
        /// <summary>
        /// Represents a general storage error.
        /// </summary>
        StorageError = -400,
        /// <summary>
        /// The storage is full.
        /// </summary>
        StorageInsufficientSpace = -401,
        /// <summary>
        /// The tax identifier differs from the receipt.
        /// </summary>
        StorageDICMismatch = -402,
        /// <summary>
        /// The storage already contains a receipt with identical identifiers.
        /// </summary>
        StorageDuplicateKey = -403,
        /// <summary>
        /// The storage has not been configured.
        /// </summary>
        StorageNotFound = -404,
        /// <summary>
        /// There are multiple suitable storages that can be used.
        /// </summary>
        StorageAmbiguity = -405,
        /// <summary>
        /// Invalid GARLELIA environment for storage.
        /// </summary>
        StorageForbiddenGarleLiaEnvironment = -406,
        /// <summary>
        /// Invalid device model for storage.
        /// </summary>
        StorageForbiddenDeviceModel = -407,
        #endregion

        #region Printer
        /// <summary>
        /// Represents a general printer error.
        /// </summary>
        PrinterError = -500,
        /// <summary>
        /// The printer has not been found.
        /// </summary>
        PrinterNotFound = -501,
        /// <summary>
        /// Could not complete printing the receipt.
        /// </summary>
        PrintReceiptError = -502,
        /// <summary>
        /// The printer is not able to print the receipt.
        /// </summary>
        PrinterNotReady = -503,
        #endregion

        #region License
        /// <summary>
        /// Licence codes -600 to -603; the last two have no subtype mapping and deserialize through
        /// the fallback type.
        /// </summary>
        LicenseError = -600,
        LicenseInvalidError = -601,
        LicenseNotActivated = -602,
        LicenseVerificationInProgress = -603,
        #endregion

        #region QR Payment
        QrPaymentError = -700,
        QrPaymentInitializationError = -701,
        QrPaymentNotFoundError = -702,
        #endregion

        #region Api
        /// <summary>
        /// API-level codes; -900 maps to validation problems and -1000 to authentication problems.
        /// </summary>
        ValidationError = -900,
        Unauthenticated = -1000
        #endregion
    }
}
