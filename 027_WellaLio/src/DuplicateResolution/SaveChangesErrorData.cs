namespace DuplicateResolution;

internal sealed class SaveChangesErrorData
{
}
