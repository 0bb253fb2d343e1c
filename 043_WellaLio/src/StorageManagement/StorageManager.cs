using Microsoft.Extensions.Logging;
using WellaLio.Core.Data;
using WellaLio.Infrastructure.Storage.Core.Domain;
using WellaLio.StorageManagement.Migrations;
using WellaLio.Storage.Indexing.Services;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.StorageManagement
{
    /// <summary>
    /// Each call opens its own index table service and disposes it, so no connection stays open
    /// between calls.
    /// </summary>
    public sealed class StorageManager
    {
        private readonly ILoggerFactory loggerFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="StorageManager"/> class.
        /// </summary>
        /// <param name="loggerFactory">The loggerFactory.</param>
        /// <exception cref="ArgumentNullException">If loggerFactory is null.</exception>
        public StorageManager(ILoggerFactory loggerFactory)
        {
            this.loggerFactory = loggerFactory ?? throw new ArgumentNullException(nameof(loggerFactory));
        }

        /// <summary>
        /// Gets blocks count.
        /// </summary>
        /// <param name="indexTablePath">Path of the Index Table.</param>
        /// <param name="storageModel">The storage model.</param>
        /// <param name="storageSerialNumber">The storage serial number.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        public Task<uint> GetBlocksCountAsync(string indexTablePath, StorageModel storageModel, string storageSerialNumber, CancellationToken cancellationToken)
            => GetBlocksCountAsync(indexTablePath, new StorageId(storageModel, storageSerialNumber), cancellationToken);

        internal async Task<uint> GetBlocksCountAsync(string indexTablePath, StorageId storageId, CancellationToken cancellationToken)
        {
            // The using block disposes the service even when the count query throws or is
            // cancelled.
            using (IndexTableStorageService indexTable = CreateIndexTableStorageService(indexTablePath, storageId))
            {
                // ConfigureAwait(false) avoids resuming on a captured context, so a blocking
                // caller cannot deadlock.
                return await indexTable.GetBlocksCountAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            }
        }

        /// <summary>
        /// The connection string carries both the file path and the storage id, so one database
        /// file is read for one device.
        /// </summary>
        private IndexTableStorageService CreateIndexTableStorageService(string indexTablePath, StorageId storageId)
            => new IndexTableStorageServiceBuilder(new IndexTableStorageConnectionStringBuilder()
                .SetDataSource(indexTablePath)
                .SetStorageId(storageId)
                .Build(),
                loggerFactory)
                .Build();
    }
}
