namespace Storage;

internal abstract class EntryDiff
{
}
