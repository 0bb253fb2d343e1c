namespace Resolution;

internal sealed class EntryCommand
{
}
