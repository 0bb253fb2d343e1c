namespace Messages;

internal readonly struct BlockAddress
{
}
