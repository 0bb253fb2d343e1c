namespace CollectionExtensions;

internal sealed class IndexEntry2
{
}
