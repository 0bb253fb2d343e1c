namespace Resolution;

internal sealed class EntryCommandResult
{
}
