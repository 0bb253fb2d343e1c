namespace App.Transport;

internal sealed class PrinterSession
{
}
