/*
 * Validates a batch of entries before insertion. ValidateAsync fixes the lookup options, with
 * in-memory entries always included, and hands the search to LookupDuplicatesAsync, which each
 * entry type implements. It then pairs the original batch with the duplicate results it gets back.
 */
namespace WellaLio.Storage.Indexing.Services;

using Domain;

internal abstract class InsertBatchEntryValidator<TEntry> : IInsertBatchEntryValidator<TEntry>
    where TEntry : Entry {
    internal InsertBatchEntryValidator() { }

    public async Task<InsertBatchEntryValidationResult<TEntry>> ValidateAsync(IEnumerable<TEntry> entriesToInsert, InsertBatchValidatorOptions options, CancellationToken cancellationToken) {
        if (options is null) {
            throw new ArgumentNullException(nameof(options));
        }

        // StopOnFirstIssue is carried over, and the entries to insert are grouped by address
        // together with the stored ones.
        LookupDuplicatesOptions lookupDuplicatesOptions = new() {
            StopOnFirstIssue = options.StopOnFirstIssue,
            EnvolveMemoryEntriesInLookup = true
        };

        var duplicateResults = await LookupDuplicatesAsync(entriesToInsert, lookupDuplicatesOptions, cancellationToken).ConfigureAwait(false);

        return new(entriesToInsert, duplicateResults);
    }

    /// <summary>
    /// Returns one result per group of clashing entries, in the way the unknown-entry validator
    /// does; an empty sequence means no duplicates were found.
    /// </summary>
    protected abstract Task<IEnumerable<DuplicateEntryLookupIndexResult<TEntry>>> LookupDuplicatesAsync(IEnumerable<TEntry> entriesToInsert, LookupDuplicatesOptions options, CancellationToken cancellationToken);
}
