namespace WellaLio;

internal readonly struct PrinterPaperStatus
{
}
