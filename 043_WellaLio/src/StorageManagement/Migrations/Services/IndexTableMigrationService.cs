/*
 * Gives the rest of the program one entry point for index-table migration. It builds an aggregate
 * over the registered migrators and forwards each query to it. Around that it adds argument checks
 * and logs start and end messages for a migration. The aggregate decides which migrator answers,
 * taking the first applicable one in registration order.
 */
using Microsoft.Extensions.Logging;
using WellaLio.Infrastructure.Storage.Core.Domain;
using WellaLio.StorageManagement.Migrations.Domain;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.StorageManagement.Migrations.Services
{
    internal sealed class IndexTableMigrationService
    {
        private readonly AggregateIndexTableMigrator aggregateMigrator;
        private readonly ILogger<IndexTableMigrationService> logger;

        public IndexTableMigrationService(IList<IIndexTableMigrator> migrators, ILoggerFactory loggerFactory)
        {
            if (loggerFactory is null)
            {
                throw new ArgumentNullException(nameof(loggerFactory));
            }

            // Both loggers come from the same factory, so the aggregate's warnings about failing
            // migrators go through the same logging setup as this service.
            logger = LoggerFactoryExtensions.CreateLogger<IndexTableMigrationService>(loggerFactory);
            var aggregateLogger = LoggerFactoryExtensions.CreateLogger<AggregateIndexTableMigrator>(loggerFactory);

            // The aggregate copies the migrator list, so migrators added to the caller's list
            // afterwards are not used.
            aggregateMigrator = new AggregateIndexTableMigrator(migrators, aggregateLogger);
        }

        public IReadOnlyCollection<IndexTableFileNameCandidateInfo> GetIndexTableFileNameInfo(string filePath)
        {
            return aggregateMigrator.GetIndexTableFileCandidateInfo(filePath);
        }

        public string GetIndexTableDefaultFileName(StorageId storageId, IndexTableVersion version)
        {
            if (storageId is null)
            {
                throw new ArgumentNullException(nameof(storageId));
            }

            return aggregateMigrator.GetIndexTableDefaultFileName(storageId, version);
        }

        public MigrationOptions GetMigrationOptions()
        {
            return aggregateMigrator.GetMigrationOptions();
        }

        public IndexTableMigrationOptions GetIndexTableMigrationOptions(IndexTableInfo indexTableInfo)
        {
            // A null table info is rejected by the aggregate, not here.
            return aggregateMigrator.GetIndexTableMigrationOptions(indexTableInfo);
        }

        public async Task<IndexTableInfoResult> GetIndexTableInfoAsync(IndexTableInfoContext context, CancellationToken cancellationToken)
        {
            return await aggregateMigrator.GetIndexTableInfoAsync(context, cancellationToken).ConfigureAwait(false);
        }

        public async Task<IndexTableInfo> MigrateAsync(IndexTableMigrationContext context, CancellationToken cancellationToken)
        {
            if (context is null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            // The start message is logged before a migrator is chosen, so it also appears when no
            // migrator applies.
            logger.LogInformation("Migrácia sa spúšťa ...");

            var indexTableInfo = await aggregateMigrator.MigrateAsync(context, cancellationToken).ConfigureAwait(false);

            // The completion message is logged only when migration returns normally; an exception
            // skips it and reaches the caller.
            logger.LogInformation("Migrácia bola dokončená.");

            return indexTableInfo;
        }
    }
}
