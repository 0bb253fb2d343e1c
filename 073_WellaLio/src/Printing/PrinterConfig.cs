namespace Printing;

internal sealed class PrinterConfig
{
}
