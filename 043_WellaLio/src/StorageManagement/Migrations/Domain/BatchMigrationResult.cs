/*
 * Pairs a batch request with the per-migration results produced for it, keeping the results as a
 * read-only copy.
 */
using System.Collections.Generic;
using System.Linq;

namespace WellaLio.StorageManagement.Migrations.Domain
{
    public sealed class BatchMigrationResult
    {
        internal BatchMigrationResult(BatchMigrationRequest request, IList<MigrationResult> results)
        {
            Request = request;
            Results = new List<MigrationResult>(results).AsReadOnly();
        }

        public BatchMigrationRequest Request { get; }

        public IReadOnlyList<MigrationResult> Results { get; }

        internal IEnumerable<MigrationResult> GetCompletedResults()
        {
            // Both already-current and freshly migrated tables count as completed, while Failed
            // results are excluded; the filter runs lazily on each enumeration.
            return Results.Where(i => i.State == MigrationResultStatus.UpToDate || i.State == MigrationResultStatus.Migrated);
        }
    }
}
