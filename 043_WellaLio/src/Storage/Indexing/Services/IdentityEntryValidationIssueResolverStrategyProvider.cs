/*
 * Picks the identity-entry strategy that handles validation issues when a batch is inserted,
 * chosen by alias. Each strategy gets the same context the insert uses, and any alias other than
 * Throw or Default throws NotImplementedException.
 */
using WellaLio.Storage.Indexing.Domain;
using System;

namespace WellaLio.Storage.Indexing.Services
{
    internal sealed class IdentityEntryValidationIssueResolverStrategyProvider : EntryValidationIssueResolverStrategyProvider<IdentityEntry>
    {
        public override IInsertBatchValidationIssueResolverStrategy<IdentityEntry> GetStrategy(ValidationIssueResolverStrategyAlias alias, DatabaseContext databaseContext)
        {
            return alias switch
            {
                ValidationIssueResolverStrategyAlias.Throw => new ThrowInsertBatchIdentityEntryValidationIssueResolverStrategy(databaseContext),
                ValidationIssueResolverStrategyAlias.Default => new DefaultInsertBatchIdentityEntryValidationIssueResolverStrategy(databaseContext),
                _ => throw new NotImplementedException(),
            };
        }
    }
}
