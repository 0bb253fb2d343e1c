namespace ChduLite.Initialization;

internal readonly struct ByteCount
{
}
