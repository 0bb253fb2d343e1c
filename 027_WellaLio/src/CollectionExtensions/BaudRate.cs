namespace CollectionExtensions;

internal sealed class BaudRate
{
}
