namespace CollectionExtensions;

internal sealed class PrinterResponse
{
}
