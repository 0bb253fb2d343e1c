namespace BlockStorage;

internal abstract class MemoryBlock
{
}
