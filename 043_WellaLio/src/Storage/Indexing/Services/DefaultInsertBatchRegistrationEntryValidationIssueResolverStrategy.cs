/*
 * Turns a registration-entry insert-batch validation result into a resolver result. A valid result
 * passes straight through. An invalid one gets a delta that pairs the entries to insert with a
 * list of entries to delete. Those deletions come from the duplicate resolver, which is built over
 * the database context, and from unmatched responses. The generic and the non-generic interface
 * entry points both cast down and forward to the one typed ResolveAsync.
 */
using WellaLio.Storage.Indexing.Domain;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.Storage.Indexing.Services;

internal sealed class DefaultInsertBatchRegistrationEntryValidationIssueResolverStrategy
    : IInsertBatchRegistrationEntryValidationIssueResolverStrategy
{
    private readonly DefaultDuplicateRegistrationEntryResolverStrategy duplicateResolverStrategy;

    internal DefaultInsertBatchRegistrationEntryValidationIssueResolverStrategy(DatabaseContext databaseContext)
    {
        duplicateResolverStrategy = new DefaultDuplicateRegistrationEntryResolverStrategy(databaseContext);
    }

    Type IInsertBatchValidationIssueResolverStrategy.EntryType => typeof(RegistrationEntry);

    public async Task<InsertBatchEntryValidationIssueResolverResult<RegistrationEntry>> ResolveAsync(InsertBatchRegistrationEntryValidationResult validationResult,
        CancellationToken cancellationToken)
    {
        // Valid results skip the duplicate resolver and the delta entirely, so no database lookups
        // happen for them.
        if (validationResult.IsValid)
        {
            return InsertBatchEntryValidationIssueResolverResult<RegistrationEntry>.FromValidValidationResult(validationResult);
        }

        var entriesToDelete = new List<RegistrationEntry>();

        if (validationResult.Duplicates.Count > 0)
        {
            // The resolver receives both the full batch and the duplicates. Only its
            // EntriesToDelete are kept, and they are appended before any unmatched responses.
            var duplicateResolveResult = await duplicateResolverStrategy.ResolveAsync(validationResult.EntriesToInsert, validationResult.Duplicates,
                cancellationToken).ConfigureAwait(false);

            entriesToDelete.AddRange(duplicateResolveResult.EntriesToDelete);
        }

        if (validationResult.UnmatchedResponses.Count > 0)
        {
            entriesToDelete.AddRange(validationResult.UnmatchedResponses);
        }

        // With no duplicates and no unmatched responses the delete list stays empty, yet a delta
        // is still built from the batch.
        var entryDelta = BatchEntryDelta.Create(validationResult.EntriesToInsert, entriesToDelete);

        return new InsertBatchEntryValidationIssueResolverResult<RegistrationEntry>(validationResult, entryDelta);
    }

    Task<InsertBatchEntryValidationIssueResolverResult<RegistrationEntry>> IInsertBatchValidationIssueResolverStrategy<RegistrationEntry>.ResolveAsync(InsertBatchEntryValidationResult<RegistrationEntry> validationResult,
        CancellationToken cancellationToken)
    {
        // The cast throws InvalidCastException if the runtime type is not the
        // registration-specific result, so callers must pass that subtype.
        return ResolveAsync((InsertBatchRegistrationEntryValidationResult)validationResult, cancellationToken);
    }

    async Task<InsertBatchEntryValidationIssueResolverResult> IInsertBatchValidationIssueResolverStrategy.ResolveAsync(InsertBatchEntryValidationResult validationResult,
        CancellationToken cancellationToken)
    {
        return await ResolveAsync((InsertBatchRegistrationEntryValidationResult)validationResult, cancellationToken).ConfigureAwait(false);
    }
}
