/*
 * Holds a fixed batch of index table migrations and whether processing should halt after the first
 * failure, which defaults to true.
 */
using System.Collections.Generic;

namespace WellaLio.StorageManagement.Migrations.Domain
{
    public sealed class BatchMigrationRequest
    {
        internal BatchMigrationRequest(IList<IndexTableMigrationContext> contexts, bool stopOnFirstFailure = true)
        {
            // The list is copied so later changes to the caller's list do not alter the batch.
            Migrations = new List<IndexTableMigrationContext>(contexts).AsReadOnly();
            StopOnFirstFailure = stopOnFirstFailure;
        }

        public IReadOnlyList<IndexTableMigrationContext> Migrations { get; }

        public bool StopOnFirstFailure { get; }
    }
}
