namespace ConflictResolution;

internal interface EntryIndexGroup<T>
{
}
