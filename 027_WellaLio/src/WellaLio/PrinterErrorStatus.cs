namespace WellaLio;

/// <summary>
/// The error a printer reports when it gives no paper state.
/// </summary>
public enum PrinterErrorStatus
{
    NotAvailable,
    PaperCutterError,
    TemporaryError,
    AnyError,
}
