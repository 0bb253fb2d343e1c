namespace Commands;

internal enum RestoreResult
{
    Empty,
    From,
}
