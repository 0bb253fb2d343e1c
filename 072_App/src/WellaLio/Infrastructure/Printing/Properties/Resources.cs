namespace WellaLio.Infrastructure.Printing.Properties;

/// <summary>
/// Messages of the printers and their writers.
/// </summary>
internal static class Resources
{
    /// <summary>
    /// Fixed English constants, not looked up from localised resources; every caller gets the same
    /// text.
    /// </summary>
    internal const string BarcodeHeight_MustBeGreaterThanZero = "The barcode height must be greater than zero.";
    internal const string Can_only_save_once = "The document can only be saved once.";
    internal const string EmailPrinter_FailedToAuthenticateWithTheEmailServer = "Failed to authenticate with the email server.";
    internal const string EmailPrinter_FailedToOpenTheConnectionToTheEmailServer = "Failed to open the connection to the email server.";
    internal const string ReceiptFileContext_FileNameCannotBeEmpty = "The file name cannot be empty.";
    internal const string Stream_IsNotWriteable = "The stream is not writeable.";
}
