namespace ConflictResolution;

internal readonly struct ResolveRequest
{
}
