namespace Messages;

internal abstract class BlockBytes
{
}
