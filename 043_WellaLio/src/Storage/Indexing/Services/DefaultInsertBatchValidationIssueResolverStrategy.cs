/*
 * Resolves validation issues of an insert batch by passing its entries and detected duplicates to
 * an injected duplicate resolver, then packaging the resolver's outcome as a batch delta. The
 * generic ResolveAsync does the work. The non-generic interface members forward to it, so callers
 * holding only the untyped interface reach the same path.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Storage.Indexing.Domain;

namespace WellaLio.Storage.Indexing.Services
{
    internal class DefaultInsertBatchValidationIssueResolverStrategy<TEntry> : IInsertBatchValidationIssueResolverStrategy<TEntry> where TEntry : Entry
    {
        private readonly IDuplicateEntryResolverStrategy<TEntry> duplicateEntryResolverStrategy;

        internal DefaultInsertBatchValidationIssueResolverStrategy(IDuplicateEntryResolverStrategy<TEntry> duplicateEntryResolverStrategy)
        {
            this.duplicateEntryResolverStrategy = duplicateEntryResolverStrategy;
        }

        Type IInsertBatchValidationIssueResolverStrategy.EntryType => typeof(TEntry);

        public async Task<InsertBatchEntryValidationIssueResolverResult<TEntry>> ResolveAsync(InsertBatchEntryValidationResult<TEntry> validationResult, CancellationToken cancellationToken)
        {
            if (validationResult == null)
            {
                throw new ArgumentNullException(nameof(validationResult));
            }

            // BatchEntryDelta.Create wraps the resolver's result, including any entries to delete.
            // The returned result keeps the original validation result next to that delta.
            var delta = BatchEntryDelta.Create(await ResolveDuplicatesAsync(validationResult.EntriesToInsert, validationResult.Duplicates, cancellationToken).ConfigureAwait(false));
            return new InsertBatchEntryValidationIssueResolverResult<TEntry>(validationResult, delta);
        }

        async Task<InsertBatchEntryValidationIssueResolverResult> IInsertBatchValidationIssueResolverStrategy.ResolveAsync(InsertBatchEntryValidationResult validationResult, CancellationToken cancellationToken)
        {
            // The cast throws InvalidCastException when the untyped result is not an
            // InsertBatchEntryValidationResult of TEntry.
            return await ResolveAsync((InsertBatchEntryValidationResult<TEntry>)validationResult, cancellationToken).ConfigureAwait(false);
        }

        private async Task<DuplicateEntryResolverResult<TEntry>> ResolveDuplicatesAsync(System.Collections.Generic.IReadOnlyCollection<TEntry> entriesToInsert, System.Collections.Generic.IReadOnlyCollection<IDuplicateEntryLookupIndexResult<TEntry>> duplicates, CancellationToken cancellationToken)
        {
            return await duplicateEntryResolverStrategy.ResolveAsync(entriesToInsert, duplicates, cancellationToken).ConfigureAwait(false);
        }
    }
}
