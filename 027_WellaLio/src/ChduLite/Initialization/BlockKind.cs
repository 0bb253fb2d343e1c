namespace ChduLite.Initialization;

internal enum BlockKind
{
    Structured,
}
