/*
 * Declares the steps of an index table migration: listing candidate file names for a path,
 * building a default name, reading options, inspecting a table and running the migration, all
 * asynchronous where the table is touched.
 */
using WellaLio.Infrastructure.Storage.Core.Domain;
using WellaLio.StorageManagement.Migrations.Domain;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.StorageManagement.Migrations.Services
{
    internal interface IIndexTableMigrator
    {
        /// <summary>
        /// One path may yield several candidates.
        /// </summary>
        IReadOnlyCollection<IndexTableFileNameCandidateInfo> GetIndexTableFileCandidateInfo(string filePath);

        string GetIndexTableDefaultFileName(StorageId storageId, IndexTableVersion version);

        MigrationOptions GetMigrationOptions();

        /// <summary>
        /// Unlike the parameterless options above, these are chosen per table.
        /// </summary>
        IndexTableMigrationOptions GetIndexTableMigrationOptions(IndexTableInfo indexTableInfo);

        Task<IndexTableInfoResult> GetIndexTableInfoAsync(IndexTableInfoContext context, CancellationToken cancellationToken);

        /// <summary>
        /// Returns table info for the migrated result.
        /// </summary>
        Task<IndexTableInfo> MigrateAsync(IndexTableMigrationContext context, CancellationToken cancellationToken);
    }
}
