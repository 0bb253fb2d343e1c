namespace WellaLio;

public enum PrinterTextLayout
{
    /// <summary>
    /// Undefined is 1, not 0, so default(PrinterTextLayout) is Monospace.
    /// </summary>
    Monospace,
    Undefined,
}
