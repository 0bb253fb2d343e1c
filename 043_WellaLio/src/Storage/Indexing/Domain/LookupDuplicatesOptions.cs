/*
 * Switches for a duplicate lookup: stop at the first issue, and include in-memory entries.
 */
namespace WellaLio.Storage.Indexing.Domain;

internal sealed class LookupDuplicatesOptions {
    public bool StopOnFirstIssue { get; set; }

    public bool EnvolveMemoryEntriesInLookup { get; set; }
}
