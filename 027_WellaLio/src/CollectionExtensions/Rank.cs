namespace CollectionExtensions;

internal readonly struct Rank
{
}
