/*
 * Binds the throw-on-duplicate insert batch issue resolver to UnknownEntry, wiring in a
 * ThrowDuplicateUnknownEntryResolverStrategy built from the given database context.
 */
using WellaLio.Storage.Indexing.Domain;

namespace WellaLio.Storage.Indexing.Services
{
    internal sealed class ThrowInsertBatchUnknownEntryValidationIssueResolverStrategy : ThrowInsertBatchValidationIssueResolverStrategy<UnknownEntry>
    {
        internal ThrowInsertBatchUnknownEntryValidationIssueResolverStrategy(DatabaseContext databaseContext)
            : base(new ThrowDuplicateUnknownEntryResolverStrategy(databaseContext))
        {
        }
    }
}
