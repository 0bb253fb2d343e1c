/*
 * Handles index tables already at version 2. It recognises candidate files by name, offers only a
 * 2-to-2 migration path, and describes a table by reading its block count. Both the public
 * GetIndexTableInfoAsync and MigrateAsync end in the private GetIndexTableInfoAsync. That method
 * opens the table through an IndexTableStorageService built from a data source and storage id,
 * asks the service for the block count, and disposes it. MigrateAsync makes no structural change
 * to the table. For an out-of-place update it copies the file first and then describes the copy.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using WellaLio.Core.Data;
using WellaLio.Infrastructure.Storage.Core.Domain;
using WellaLio.StorageManagement.Migrations.Domain;
using WellaLio.Storage.Indexing.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.StorageManagement.Migrations.Services.V2
{
    internal sealed class IndexTableV2Migrator : IIndexTableMigrator
    {
        private readonly ILogger<IndexTableV2Migrator> logger;

        public IndexTableV2Migrator(ILogger<IndexTableV2Migrator> logger)
        {
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <inheritdoc/>
        public IReadOnlyCollection<IndexTableFileNameCandidateInfo> GetIndexTableFileCandidateInfo(string filePath)
        {
            // The list holds at most one candidate. Any file that is neither default-named nor a
            // .dat file yields an empty collection.
            List<IndexTableFileNameCandidateInfo> candidates = new();
            string fileName = Path.GetFileName(filePath);
            // A default file name is checked first, so such a file is marked as the default even
            // if it also ends in .dat.
            if (IndexTableFileHelper.IsDefaultFileName(fileName))
            {
                var candidate = IndexTableFileNameCandidateInfo.CreateDefault(filePath, IndexTableVersion.Version2);
                candidates.Add(candidate);
            }
            else if (string.Equals(Path.GetExtension(fileName).ToUpperInvariant(), ".dat".ToUpperInvariant(), StringComparison.OrdinalIgnoreCase))
            {
                var candidate = IndexTableFileNameCandidateInfo.CreateCandidate(filePath, IndexTableVersion.Version2);
                candidates.Add(candidate);
            }
            return candidates.AsReadOnly();
        }

        /// <inheritdoc/>
        public string GetIndexTableDefaultFileName(StorageId storageId, IndexTableVersion version)
        {
            // Only Version2 is accepted. The name then depends on storageId alone.
            if (version != IndexTableVersion.Version2)
            {
                throw new ArgumentOutOfRangeException(nameof(version));
            }
            var result = IndexTableFileHelper.GetFileName(storageId);
            return result;
        }

        /// <inheritdoc/>
        public MigrationOptions GetMigrationOptions()
        {
            // The only vector offered is from version 2 to version 2, meaning this migrator only
            // refreshes tables already at that version.
            var options = MigrationOptions.Create
            (
                new IndexTableVersionMigrationVector(from: IndexTableVersion.Version2, to: IndexTableVersion.Version2)
            );
            return options;
        }

        /// <inheritdoc/>
        public IndexTableMigrationOptions GetIndexTableMigrationOptions(IndexTableInfo indexTableInfo)
        {
            if (indexTableInfo is null)
            {
                throw new ArgumentNullException(nameof(indexTableInfo));
            }

            IndexTableMigrationOptions result;

            // A Version2 table gets the single 2-to-2 vector. Any other version gets options built
            // with the overload that takes no vectors.
            if (indexTableInfo.Version == IndexTableVersion.Version2)
            {
                List<IndexTableVersionMigrationVector> versions = new()
                {
                    new IndexTableVersionMigrationVector(from: IndexTableVersion.Version2, to: IndexTableVersion.Version2),
                };
                result = new IndexTableMigrationOptions(indexTableInfo, versions);
            }
            else
            {
                result = new IndexTableMigrationOptions(indexTableInfo);
            }

            return result;
        }

        /// <inheritdoc/>
        public async Task<IndexTableInfoResult> GetIndexTableInfoAsync(IndexTableInfoContext context, CancellationToken cancellationToken)
        {
            if (context is null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            // The result starts as Failed so that every early return below reports failure.
            var result = IndexTableInfoResult.Failed();

            StorageId storageId;
            StorageModel storageModel = context.MemoryModel;
            string storageSerialNumber = context.MemorySerialNumber;
            // If the caller named a version other than 2, the table is declined. A null version
            // lets detection continue.
            if (context.Version.HasValue && (context.Version != IndexTableVersion.Version2))
            {
                return result;
            }
            // A model or serial number missing from the context is filled from the storage id
            // parsed out of the data source name, and values that are already present take
            // precedence. If that name cannot be parsed, the method reports failure.
            if (storageModel is null || string.IsNullOrEmpty(storageSerialNumber))
            {
                bool fileNameParsed = IndexTableFileHelper.TryParseStorageId(context.DataSource, out storageId);
                if (fileNameParsed)
                {
                    if (storageModel is null)
                    {
                        storageModel = storageId.MemoryModel;
                    }
                    if (string.IsNullOrEmpty(storageSerialNumber))
                    {
                        storageSerialNumber = storageId.SerialNumber;
                    }
                }
                else
                {
                    return result;
                }
            }
            // The id is rebuilt from the combined values. When the context supplies both values,
            // the data source name is never consulted.
            storageId = new StorageId(storageModel, storageSerialNumber);

            try
            {
                var indexTable = await GetIndexTableInfoAsync(context.DataSource, storageId, cancellationToken).ConfigureAwait(false);
                result = IndexTableInfoResult.Success(indexTable);
            }
            catch
            {
                result = IndexTableInfoResult.Failed();
            }

            return result;
        }

        /// <inheritdoc/>
        public async Task<IndexTableInfo> MigrateAsync(IndexTableMigrationContext context, CancellationToken cancellationToken)
        {
            if (context is null)
            {
                throw new ArgumentNullException(nameof(context));
            }
            // The migration is rejected unless the context reports an update and the source table
            // is at version 2.
            if (!context.IsUpdate() || (context.FromIndexTable.Version != IndexTableVersion.Version2))
            {
                throw new NotSupportedException($"Migrátor nepodporuje migrovanie z inej verzie ako {(int)IndexTableVersion.Version2}.");
            }

            // For an out-of-place update the source file is copied to the target path. File.Copy
            // without the overwrite flag throws IOException if the target already exists.
            if (!context.IsInPlaceUpdate())
            {
                logger.LogInformation("Vytváram kópiu tabuľky indexov ...");
                File.Copy(context.FromIndexTable.DataSource, context.ToIndexTable.DataSource);
            }

            logger.LogInformation("Aktualizujem tabuľku indexov ...");

            // The result describes the target file under the target storage id, not the source.
            var indexTable = await GetIndexTableInfoAsync(context.ToIndexTable.DataSource, context.ToIndexTable.StorageId, cancellationToken).ConfigureAwait(false);
            return indexTable;
        }

        private async Task<IndexTableInfo> GetIndexTableInfoAsync(string dataSource, StorageId storageId, CancellationToken cancellationToken)
        {
            // The connection string is assembled from exactly the data source and storage id
            // passed in.
            var connectionStringBuilder = new IndexTableStorageConnectionStringBuilder()
                .SetDataSource(dataSource)
                .SetStorageId(storageId)
                .Build();
            // NullLoggerFactory discards the storage service's own logging.
            var storageServiceBuilder = new IndexTableStorageServiceBuilder(connectionStringBuilder, NullLoggerFactory.Instance);
            // The using declaration disposes the service when the method exits, including when
            // GetBlocksCountAsync throws.
            using var storageService = storageServiceBuilder.Build();
            uint blocksCount = await storageService.GetBlocksCountAsync(cancellationToken).ConfigureAwait(false);
            // The version is fixed at 2 whatever the file contains, so callers must only pass
            // tables they have accepted as version 2.
            var result = new IndexTableInfo(dataSource, IndexTableVersion.Version2, storageId, blocksCount);
            return result;
        }
    }
}
