namespace ConflictResolution;

internal abstract class RecordApplier
{
}
