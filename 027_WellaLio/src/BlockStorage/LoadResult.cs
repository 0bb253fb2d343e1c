namespace BlockStorage;

internal abstract class LoadResult
{
}
