namespace WellaLio;

internal enum PrinterTextLayout
{
    Monospace,
    Undefined,
}
