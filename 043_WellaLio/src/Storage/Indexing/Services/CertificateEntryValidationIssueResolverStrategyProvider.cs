/*
 * Picks the certificate-entry strategy that handles validation issues when a batch is inserted,
 * chosen by alias. Each call builds a new strategy bound to the database context passed in.
 */
using WellaLio.Storage.Indexing.Domain;
using System;

namespace WellaLio.Storage.Indexing.Services
{
    internal sealed class CertificateEntryValidationIssueResolverStrategyProvider : EntryValidationIssueResolverStrategyProvider<CertificateEntry>
    {
        public override IInsertBatchValidationIssueResolverStrategy<CertificateEntry> GetStrategy(ValidationIssueResolverStrategyAlias alias, DatabaseContext databaseContext)
        {
            return alias switch
            {
                ValidationIssueResolverStrategyAlias.Throw => new ThrowInsertBatchCertificateEntryValidationIssueResolverStrategy(databaseContext),
                ValidationIssueResolverStrategyAlias.Default => new DefaultInsertBatchCertificateEntryValidationIssueResolverStrategy(databaseContext),
                _ => throw new NotImplementedException(),
            };
        }
    }
}
