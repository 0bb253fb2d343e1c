namespace CollectionExtensions;

internal sealed class CommandResponse
{
}
