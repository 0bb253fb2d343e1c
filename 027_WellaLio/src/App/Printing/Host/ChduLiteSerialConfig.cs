namespace App.Printing.Host;

internal sealed class ChduLiteSerialConfig
{
}
