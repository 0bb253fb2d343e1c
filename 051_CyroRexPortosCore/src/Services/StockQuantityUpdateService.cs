/*
 * Applies the stock changes of one stock transfer to the affected PLU records. It first locks
 * every PLU id involved, with a bounded wait, through the resource locker. While holding those
 * locks, it reads each PLU, applies its part of the delta, logs the before and after values, and
 * writes all changed PLUs back in one batch. Because the reads and the write happen inside the
 * lock, the read-modify-write on a PLU is not interleaved with other updates that lock the same
 * PLU.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using CyroRex.Portos.Core.Interfaces.Repositories;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Deltas;

namespace CyroRex.Portos.Core.Services
{
    public sealed class StockQuantityUpdateService : IStockQuantityUpdateService
    {
        /// <summary>
        /// The bounded wait makes a lock that is held too long fail with the locker's exception
        /// rather than block forever.
        /// </summary>
        private const int ResourceLockTimeoutMilliseconds = Constants.ResourceLockWaitTimeout;

        private readonly IPluRepository pluRepository;
        private readonly IResourceLocker resourceLocker;
        private readonly ILogger logger;

        public StockQuantityUpdateService(
            IPluRepository pluRepository,
            IResourceLocker resourceLocker,
            ILoggerFactory loggerFactory)
        {
            if (loggerFactory is null)
            {
                throw new ArgumentNullException(nameof(loggerFactory));
            }

            logger = loggerFactory.CreateLogger<StockQuantityUpdateService>();
            this.pluRepository = pluRepository ?? throw new ArgumentNullException(nameof(pluRepository));
            this.resourceLocker = resourceLocker ?? throw new ArgumentNullException(nameof(resourceLocker));
        }

        public async Task<Plu[]> ApplyAsync(StockTransferDelta stockTransferDelta, CancellationToken cancellationToken)
        {
            if (stockTransferDelta is null)
            {
                throw new ArgumentNullException(nameof(stockTransferDelta));
            }

            cancellationToken.ThrowIfCancellationRequested();

            // Builds the per-PLU quantity changes from the transfer's item delta. These changes
            // drive both the set of locks and the updates below.
            var pluIdsStockDelta = PluIdsStockDelta.Create(stockTransferDelta.ItemsDelta);
            var pluIds = pluIdsStockDelta.Select(i => (object)i.PluId).ToArray();
            // The lock request starts here and is awaited below. The locker removes duplicate ids
            // and orders them, so overlapping transfers acquire locks in the same order.
            var lockTask = resourceLocker.LockAllAsync<Plu>(pluIds, ResourceLockTimeoutMilliseconds, cancellationToken);

            // Update last purchase price only when new stock transfer is created with income or transfer operation type.
            var updateLastPurchasePrice = stockTransferDelta.IsNew
                && (stockTransferDelta.Instance.Type == StockTransferType.Income || stockTransferDelta.Instance.Type == StockTransferType.Transfer);

            // If the locks cannot be acquired, the await throws and no PLU is read or written.
            // Disposing at the end of the block releases every lock, including when the write
            // fails.
            using (await lockTask)
            {
                var updatedPlus = new List<Plu>(pluIdsStockDelta.Count);

                foreach (var pluIdStockDelta in pluIdsStockDelta)
                {
                    var pluId = pluIdStockDelta.PluId;
                    // The read happens after locking so the delta is applied to current values.
                    var plu = await pluRepository.Get(pluId, cancellationToken);
                    // A PLU that cannot be found is skipped: it is neither created nor included in
                    // the write.
                    if (plu != null)
                    {
                        var sourceStockQuantity = plu.StockQuantity;
                        var sourceStockValue = plu.StockValue;
                        var sourceLastPurchasePrice = plu.LastPurchasePrice;

                        // As the check above shows, the last purchase price may change only for a
                        // new Income or Transfer. An edit to an existing Income transfer passes
                        // false. Because IsNew is checked first, Instance is not dereferenced when
                        // the transfer is not new.
                        pluIdStockDelta.Apply(plu, updateLastPurchasePrice);

                        // The document number comes from Instance, or from OriginalInstance when
                        // Instance is null.
                        logger.LogInformation(
                            "Updating plu ({pluId}) based on stock transfer {stockTransferDocNumber}. "
                            + "Stock quantity: {stockQuantityBefore} --> {stockQuantityAfter}; "
                            + "stock value: {stockValueBefore} --> {stockValueAfter}; "
                            + "last purchase price: {lastPurchasePriceBefore} --> {lastPurchasePriceAfter}.",
                            pluId,
                            (stockTransferDelta.Instance ?? stockTransferDelta.OriginalInstance).DocumentNumber,
                            sourceStockQuantity,
                            plu.StockQuantity,
                            sourceStockValue,
                            plu.StockValue,
                            sourceLastPurchasePrice,
                            plu.LastPurchasePrice);

                        updatedPlus.Add(plu);
                    }
                }

                // All changed PLUs are written in one call while the locks are still held. The
                // result of that call is returned.
                return await pluRepository.UpdateOrCreate(updatedPlus.ToArray(), cancellationToken);
            }
        }
    }
}
