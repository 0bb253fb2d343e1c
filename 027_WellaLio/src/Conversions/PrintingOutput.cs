namespace Conversions;

internal sealed class PrintingOutput
{
}
