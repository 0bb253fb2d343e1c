namespace Conversions;

internal sealed class DestinationStreamOptions
{
}
