namespace Storage;

internal abstract class EntryGroupBase
{
}
