namespace BlockStorage;

internal abstract class BlockEnumerator
{
}
