namespace WellaLio.API.DTOs;

/// <summary>
/// Codes are grouped by hundreds per area, so -401 belongs to the storage group starting at -400;
/// Unknown is zero.
/// </summary>
public enum ApiErrorCode
{
    /// <summary>
    /// Unknown error
    /// </summary> 
    Unknown = 0,

    // Api errors.
    /// <summary>
    /// General error
    /// </summary>
    GeneralError = -100,

    /// <summary>
    /// EET system is locked. Trial period for pilot programs expired.
    /// </summary>
    ClientLocked = -101,

  InvalidTime = -102,

  InvalidReceiptNumber = -103,

  ReceiptNotFound = -104,


  // Identity related errors.
  /// <summary>
  /// Specified payload not found in configuration.
  /// </summary>
  IdentityNotFound = -201,

    // Certificate releated errors.
    CertificateError = -300,

    CertificateNotFound = -301,

  CertificateExpired = -302,

  // Storage related errors.
  StorageError = -400,

    StorageInsufficientSpace = -401,

    StorageDICMismatch = -402,

    StorageDuplicateKey = -403,

    // Printer related errors.
    PrinterError = -500,

    PrinterNotFound = -501,

  PrintReceiptError = -502,

  PrinterNotReady = -503,

  // License related errors.
  LicenseError = -600,

  LicenseInvalidError = -601,

  // Validation errors.
  ValidationError = -900,

  OptionsValidationError = -901,

  // Authentication errors.
  Unauthenticated = -1000,
}
