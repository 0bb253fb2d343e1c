namespace WellaLio;

internal abstract class PrinterProvider
{
}
