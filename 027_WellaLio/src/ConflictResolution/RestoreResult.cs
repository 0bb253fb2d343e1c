namespace ConflictResolution;

internal enum RestoreResult
{
    Empty,
    From,
}
