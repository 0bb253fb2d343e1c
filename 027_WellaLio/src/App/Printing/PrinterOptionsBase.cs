namespace App.Printing;

internal abstract class PrinterOptionsBase
{
}
