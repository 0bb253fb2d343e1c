namespace WellaLio;

internal sealed class PrinterAdapter
{
}
