/*
 * Resolves issues found while validating a registration batch before it is inserted. The resolver
 * and strategy expose generic interface methods that cast the generic validation result to the
 * registration-specific type through object and forward to the typed ResolveAsync. The resolver
 * itself only hands the result to the strategy it is given. The provider builds a new strategy for
 * each call from an alias. The throw strategy settles duplicates through a duplicate resolver and
 * turns them into an insert/delete delta. It raises an exception when a response has no stored
 * request, and passes clean results through unchanged.
 */
using Microsoft.Extensions.Logging;
using WellaLio.Core.Exceptions;
using WellaLio.Storage.Indexing.Domain;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.Storage.Indexing.Services
{
    internal sealed class InsertBatchRegistrationEntryValidationIssueResolver : IInsertBatchValidationIssueResolver<RegistrationEntry>
    {
        /// <summary>
        /// The cast through object compiles against any generic argument, but at run time it throws
        /// InvalidCastException unless the object really is an
        /// InsertBatchRegistrationEntryValidationResult.
        /// </summary>
        Task<InsertBatchEntryValidationIssueResolverResult<RegistrationEntry>> IInsertBatchValidationIssueResolver<RegistrationEntry>.ResolveAsync(InsertBatchEntryValidationResult<RegistrationEntry> validationResult, IInsertBatchValidationIssueResolverStrategy<RegistrationEntry> strategy, CancellationToken cancellationToken)
            => ResolveAsync((InsertBatchRegistrationEntryValidationResult)(object)validationResult, (IInsertBatchRegistrationEntryValidationIssueResolverStrategy)strategy, cancellationToken);

        public async Task<InsertBatchEntryValidationIssueResolverResult<RegistrationEntry>> ResolveAsync(InsertBatchRegistrationEntryValidationResult validationResult, IInsertBatchRegistrationEntryValidationIssueResolverStrategy strategy, CancellationToken cancellationToken)
            => await strategy.ResolveAsync(validationResult, cancellationToken).ConfigureAwait(false);
    }

    internal static class RegistrationEntryValidationIssueResolverStrategyProvider
    {
        /// <summary>
        /// Each call creates a new strategy bound to the given context. Any alias other than Throw
        /// or Default throws NotImplementedException.
        /// </summary>
        public static IInsertBatchRegistrationEntryValidationIssueResolverStrategy GetStrategy(ValidationIssueResolverStrategyAlias alias, DatabaseContext databaseContext) => alias switch
        {
            ValidationIssueResolverStrategyAlias.Throw => new ThrowInsertBatchRegistrationEntryValidationIssueResolverStrategy(databaseContext),
            ValidationIssueResolverStrategyAlias.Default => new DefaultInsertBatchRegistrationEntryValidationIssueResolverStrategy(databaseContext),
            _ => throw new NotImplementedException(),
        };
    }

    internal sealed class ThrowInsertBatchRegistrationEntryValidationIssueResolverStrategy : IInsertBatchRegistrationEntryValidationIssueResolverStrategy
    {
        private readonly ThrowDuplicateRegistrationEntryResolverStrategy duplicateResolverStrategy;

        internal ThrowInsertBatchRegistrationEntryValidationIssueResolverStrategy(DatabaseContext databaseContext)
        {
            // The duplicate resolver is created once per strategy instance and uses the same
            // database context.
            this.duplicateResolverStrategy = new ThrowDuplicateRegistrationEntryResolverStrategy(databaseContext);
        }

        Type IInsertBatchValidationIssueResolverStrategy.EntryType => typeof(RegistrationEntry);

        Task<InsertBatchEntryValidationIssueResolverResult<RegistrationEntry>> IInsertBatchValidationIssueResolverStrategy<RegistrationEntry>.ResolveAsync(InsertBatchEntryValidationResult<RegistrationEntry> validationResult, CancellationToken cancellationToken)
            => ResolveAsync((InsertBatchRegistrationEntryValidationResult)(object)validationResult, cancellationToken);

        async Task<InsertBatchEntryValidationIssueResolverResult> IInsertBatchValidationIssueResolverStrategy.ResolveAsync(InsertBatchEntryValidationResult validationResult, CancellationToken cancellationToken)
            => await ResolveAsync((InsertBatchRegistrationEntryValidationResult)(object)validationResult, cancellationToken).ConfigureAwait(false);

        /// <summary>
        /// Duplicates are resolved only when every response has a stored request; a batch that has
        /// both raises the unmatched-response error here.
        /// </summary>
        public async Task<InsertBatchEntryValidationIssueResolverResult<RegistrationEntry>> ResolveAsync(InsertBatchRegistrationEntryValidationResult validationResult, CancellationToken cancellationToken)
        {
            if (validationResult == null)
            {
                throw new ArgumentNullException(nameof(validationResult));
            }

            if (validationResult.Duplicates.Count > 0 && validationResult.UnmatchedResponses.Count == 0){
                var duplicateResolverResult = await duplicateResolverStrategy.ResolveAsync(
                            validationResult.EntriesToInsert,
                            validationResult.Duplicates,
                            cancellationToken).ConfigureAwait(false);

                // The delta pairs the full set of entries to insert with whatever the duplicate
                // resolver marked for deletion.
                var delta  = BatchEntryDelta.Create(validationResult.EntriesToInsert, duplicateResolverResult.EntriesToDelete);

                return new InsertBatchEntryValidationIssueResolverResult<RegistrationEntry>(validationResult, delta);
            }
            else if (validationResult.UnmatchedResponses.Count > 0)
            {
                // Only the first unmatched response is reported, even when several are present.
                var unmatchedResponse = validationResult.UnmatchedResponses.First();

                throw new UniqueConstraintStorageException($"Úložisko neobsahuje záznam požiadavky s UUID '{unmatchedResponse.RequestUUID}' dátovej správy pre danú odpoveď.");
            }

            // This is reached only when there are no duplicates and no unmatched responses, so the
            // validation result is passed on unchanged.
            return InsertBatchEntryValidationIssueResolverResult<RegistrationEntry>.FromValidValidationResult(validationResult);
        }
    }
}
