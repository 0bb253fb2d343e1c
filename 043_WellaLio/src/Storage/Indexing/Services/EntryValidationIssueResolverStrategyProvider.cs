/*
 * Base for providers that return the batch validation issue-resolver strategy for an alias, bound
 * to a database context.
 */
namespace WellaLio.Storage.Indexing.Services
{
    internal abstract class EntryValidationIssueResolverStrategyProvider<TEntry> where TEntry : Domain.Entry
    {
        public abstract IInsertBatchValidationIssueResolverStrategy<TEntry> GetStrategy(Domain.ValidationIssueResolverStrategyAlias alias, Domain.DatabaseContext databaseContext);
    }
}
