namespace BlockStorage;

internal interface MemoryBlockReader
{
}
