/*
 * Binds the default insert batch issue resolver to UnknownEntry, wiring in a
 * DefaultDuplicateUnknownEntryResolverStrategy built from the given database context.
 */
using WellaLio.Storage.Indexing.Domain;

namespace WellaLio.Storage.Indexing.Services
{
    internal sealed class DefaultInsertBatchUnknownEntryValidationIssueResolverStrategy : DefaultInsertBatchValidationIssueResolverStrategy<UnknownEntry>
    {
        public DefaultInsertBatchUnknownEntryValidationIssueResolverStrategy(DatabaseContext databaseContext)
            : base(new DefaultDuplicateUnknownEntryResolverStrategy(databaseContext))
        {
        }
    }
}
