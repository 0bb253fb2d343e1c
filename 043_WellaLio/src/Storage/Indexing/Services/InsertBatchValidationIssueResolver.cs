/*
 * Passes a validation result to the given strategy and returns its result unchanged. It adds no
 * logic of its own, so what happens to each issue depends entirely on the strategy.
 */
using WellaLio.Core.Extensions;
using WellaLio.Storage.Indexing.Domain;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.Storage.Indexing.Services
{
    /// <summary>
    /// Insert entry validation issues resolver.
    /// </summary>
    internal class InsertBatchValidationIssueResolver<TEntry> : IInsertBatchValidationIssueResolver<TEntry>
        where TEntry : Entry
    {
        public async Task<InsertBatchEntryValidationIssueResolverResult<TEntry>> ResolveAsync(InsertBatchEntryValidationResult<TEntry> validationResult, IInsertBatchValidationIssueResolverStrategy<TEntry> strategy, CancellationToken cancellationToken)
        {
            strategy.ThrowIfNull(nameof(strategy));

            // Only the strategy is checked for null; validationResult reaches the strategy
            // unchecked.
            return await strategy.ResolveAsync(validationResult, cancellationToken)
                                 .ConfigureAwait(false);
        }
    }
}
