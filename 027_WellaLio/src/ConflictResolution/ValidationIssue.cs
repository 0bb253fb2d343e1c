namespace ConflictResolution;

internal sealed class ValidationIssue
{
}
