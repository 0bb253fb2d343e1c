namespace BlockStorage;

internal sealed class Block
{
}
