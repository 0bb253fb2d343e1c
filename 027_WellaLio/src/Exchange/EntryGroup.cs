namespace Exchange;

internal interface EntryGroup<T>
{
}
