namespace ConflictResolution;

internal readonly struct SaveChangesInterceptor
{
}
