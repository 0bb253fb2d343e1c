namespace CollectionExtensions;

internal readonly struct IndexEntry
{
}
