namespace WellaLio;

internal sealed class PrinterStatusInfo
{
}
