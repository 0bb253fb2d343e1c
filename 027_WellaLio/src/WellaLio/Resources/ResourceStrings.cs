namespace WellaLio.Resources;

/// <summary>
/// Messages and patterns of the client and the domain values.
/// </summary>
internal static class ResourceStrings
{
    /// <summary>A customer id: {0} to {1} characters, spaces only between non-white-space characters.</summary>
    internal const string CustomerIdRegex = @"^(?=\S)[ \S]{{{0},{1}}}(?<=\S)$";
    internal const string Argument_Invalid_Value = "The value is not valid.";
    internal const string NotSupported = "The operation is not supported by this storage model.";
    internal const string NotImplemented = "The storage model is not supported.";
    internal const string RegisterReceiptRequestValidationFailed = "The receipt registration request is not valid.";
    internal const string Exception_ReceiptNotFound = "The receipt was not found.";
}
