namespace App.Printing;

internal abstract record PrinterOptionsBase
{
}
