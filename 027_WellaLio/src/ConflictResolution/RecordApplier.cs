namespace ConflictResolution;

internal readonly struct RecordApplier
{
}
