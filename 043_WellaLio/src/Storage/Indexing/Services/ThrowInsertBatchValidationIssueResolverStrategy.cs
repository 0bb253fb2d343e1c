/*
 * Handles insert batch validation issues with a resolver that can only accept or reject
 * duplicates. When duplicates exist, it runs the throw resolver; if that returns normally, the
 * batch is reported valid without changes. The untyped interface members forward to the generic
 * ones.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Storage.Indexing.Domain;

namespace WellaLio.Storage.Indexing.Services
{
    internal class ThrowInsertBatchValidationIssueResolverStrategy<TEntry> : IInsertBatchValidationIssueResolverStrategy<TEntry> where TEntry : Entry
    {
        private readonly ThrowDuplicateEntryResolverStrategy<TEntry> duplicateEntryResolverStrategy;

        internal ThrowInsertBatchValidationIssueResolverStrategy(ThrowDuplicateEntryResolverStrategy<TEntry> duplicateEntryResolverStrategy)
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

            if (validationResult.Duplicates.Count > 0)
            {
                // The resolver's return value is discarded. This call matters only because it can
                // throw, which stops the insert before a valid result is produced.
                await duplicateEntryResolverStrategy.ResolveAsync(validationResult.EntriesToInsert, validationResult.Duplicates, cancellationToken).ConfigureAwait(false);
            }

            return InsertBatchEntryValidationIssueResolverResult<TEntry>.FromValidValidationResult(validationResult);
        }

        async Task<InsertBatchEntryValidationIssueResolverResult> IInsertBatchValidationIssueResolverStrategy.ResolveAsync(InsertBatchEntryValidationResult validationResult, CancellationToken cancellationToken)
        {
            // Casting throws InvalidCastException when the untyped result holds a different entry
            // type.
            return await ResolveAsync((InsertBatchEntryValidationResult<TEntry>)validationResult, cancellationToken).ConfigureAwait(false);
        }
    }
}
