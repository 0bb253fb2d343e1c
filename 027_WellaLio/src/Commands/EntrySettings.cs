namespace Commands;

internal sealed class EntrySettings<T>
{
}
