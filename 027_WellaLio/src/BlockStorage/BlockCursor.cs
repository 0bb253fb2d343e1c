namespace BlockStorage;

internal interface BlockCursor
{
}
