/*
 * Resolves an insert batch's validation result by handing any duplicates to the injected
 * duplicate-entry strategy and rebuilding the result from what that strategy returns. Unlike the
 * document resolver, it tracks no unmatched responses and computes no change set. The outcome is
 * created from the result alone.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ConflictResolution;
using Exchange;
using Resolution;

namespace WellaLio.Storage.Indexing;

internal class ThrowInsertBatchValidationIssueResolverStrategy<TEntry> : ResolverBase<EntryValidationResult<TEntry>, TEntry>
    where TEntry : StorageEntry
{
    internal ThrowInsertBatchValidationIssueResolverStrategy(
        ResolverBase<TEntry> duplicateEntryResolverStrategy)
    {
        // A null strategy is rejected here, so ResolveAsync can call it without a check.
        DuplicateEntryResolverStrategy = duplicateEntryResolverStrategy ?? throw new ArgumentNullException(nameof(duplicateEntryResolverStrategy));
    }

    protected ResolverBase<TEntry> DuplicateEntryResolverStrategy { get; }

    public override async Task<ValidationOutcome<TEntry>> ResolveAsync(EntryValidationResult<TEntry> validationResult,
        CancellationToken cancellationToken)
    {
        if (validationResult is null)
            throw new ArgumentNullException(nameof(validationResult));

        // With no duplicates the input passes through unchanged, and the strategy is never called.
        if (validationResult.Duplicates.Count > 0)
        {
            var duplicateEntryResolverResult = await DuplicateEntryResolverStrategy.ValidateBatch(validationResult.EntriesToInsert, validationResult.Duplicates, cancellationToken)
                .ConfigureAwait(false);

            // Only the strategy's inserts and remaining duplicates are kept in the rebuilt result.
            validationResult = new EntryValidationResult<TEntry>(duplicateEntryResolverResult.EntriesToInsert, duplicateEntryResolverResult.Duplicates);
        }

        return ValidationOutcome<TEntry>.Create(validationResult);
    }
}
