namespace Exchange;

internal abstract class EntrySegmentResultsBase
{
}
