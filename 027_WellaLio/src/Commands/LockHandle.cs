namespace Commands;

internal abstract class LockHandle
{
}
