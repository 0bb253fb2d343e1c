namespace CollectionExtensions;

internal abstract class BlockSource
{
}
