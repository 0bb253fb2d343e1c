namespace CyroRex.mPOS.Core.Services
{
    using Extensions;
    using Interfaces.Repositories;
    using Math;
    using Microsoft.Extensions.Logging;
    using Models;
    using Models.Deltas;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    ///     A service for stock quantity updates.
    /// </summary>
    public sealed class StockQuantityUpdateService : IStockQuantityUpdateService
    {
        /// <summary>
        ///     The PLU repository.
        /// </summary>
        private readonly IPluRepository pluRepository;
        /// <summary>
        /// The locker serializes concurrent stock updates to the same PLUs.
        /// </summary>
        private readonly IResourceLocker resourceLocker;
        private readonly ILogger logger;

        /// <summary>
        ///     Initializes a new instance of the <see cref="StockQuantityUpdateService" /> class.
        /// </summary>
        /// <param name="pluRepository">
        ///     The PLU repository.
        /// </param>
        /// <param name="resourceLocker">
        ///     The resource locker.
        /// </param>
        /// <param name="loggerFactory">
        ///     The logger factory.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="pluRepository"/> is <b>null</b>.
        /// </exception>
        public StockQuantityUpdateService(IPluRepository pluRepository, IResourceLocker resourceLocker, ILoggerFactory loggerFactory)
        {
            // The logger factory is checked first because the logger is created from it before the
            // other dependencies are checked.
            if (loggerFactory == null)
                throw new ArgumentNullException(nameof(loggerFactory));

            logger = loggerFactory.CreateLogger<StockQuantityUpdateService>();
            this.pluRepository = pluRepository ?? throw new ArgumentNullException(nameof(pluRepository));
            this.resourceLocker = resourceLocker ?? throw new ArgumentNullException(nameof(resourceLocker));
        }

        /// <summary>
        ///     Applies the provided <paramref name="stockTransferDelta" /> to PLU repository.
        /// </summary>
        /// <param name="stockTransferDelta">
        ///     The delta to apply.
        /// </param>
        /// <param name="cancellationToken">
        ///     The cancellation token.
        /// </param>
        /// <returns>
        ///     A task for saved PLUs.
        /// </returns>
        /// <exception cref="OperationCanceledException">
        ///     The operation was cancelled.
        /// </exception>
        public async Task<Plu[]> ApplyAsync(StockTransferDelta stockTransferDelta, CancellationToken cancellationToken)
        {
            if (stockTransferDelta == null)
                throw new ArgumentNullException(nameof(stockTransferDelta));

            // A request that is already cancelled stops here, before any lock is requested.
            cancellationToken.ThrowIfCancellationRequested();

            // The item deltas are grouped per PLU. This collection decides both which PLUs are
            // locked and which PLUs are updated.
            var pluIdsStockDelta = PluIdsStockDelta.Create(stockTransferDelta.ItemsDelta);
            // The ids are boxed because the locker takes an object array. They are keyed as Plu,
            // the same key used by any other caller that locks a PLU by id.
            var pluIds = pluIdsStockDelta.Select(i => (object)i.PluId).ToArray();

            // Lock acquisition starts here, before the last purchase price flag is computed. It
            // allows 10000 ms in total for all PLUs, and fails with ResourceLockedException if
            // they cannot all be taken in that time.
            var pluIdsLock = resourceLocker.LockAllAsync<Plu>(pluIds, Constants.ResourceLockWaitTimeout, cancellationToken);

            // Only a new transfer of type Income or Transfer updates the last purchase price.
            // Edits, and transfers of any other type, leave it unchanged.
            var updateLastPurchasePrice = (stockTransferDelta.IsNew
                                                   && (stockTransferDelta.Instance.Type == Models.StockTransferType.Income
                                                       || stockTransferDelta.Instance.Type == Models.StockTransferType.Transfer));

            // All the PLU locks are held from the first read until the batch save completes. This
            // keeps each read, change and write from interleaving with another stock update of the
            // same PLU.
            using (await pluIdsLock)
            {
                // Collection of the updated PLUs.
                var updatedPlus = new List<Plu>(pluIdsStockDelta.Count);

                // Iterate over all deltas and update corresponding pluIds.
                foreach (var pluIdStockDelta in pluIdsStockDelta)
                {
                    var pluId = pluIdStockDelta.PluId;
                    // Each PLU is read while its lock is held, so the delta is applied to the
                    // current stored values.
                    var plu = await pluRepository.Get(pluId, cancellationToken);

                    // A PLU id with no stored PLU is skipped without error and is left out of the
                    // save.
                    if (plu != null)
                    {
                        // Save for logging purposes.
                        var stockQuantityBefore = plu.StockQuantity;
                        // The values from before the delta are captured only for the log line
                        // below.
                        var stockValueBefore = plu.StockValue;
                        var lastPurchasePriceBefore = plu.LastPurchasePrice;

                        // Update the plu based on provided delta.
                        pluIdStockDelta.Apply(plu, updateLastPurchasePrice);

                        // Log the update.
                        logger.LogInformation("Updating plu ({pluId}) based on stock transfer {stockTransferDocNumber}. Stock quantity: {stockQuantityBefore} --> {stockQuantityAfter}; stock value: {stockValueBefore} --> {stockValueAfter}; last purchase price with VAT: {lastPurchasePriceBefore} --> {lastPurchasePriceAfter}.",
                            pluId,
                            (stockTransferDelta.Instance ?? stockTransferDelta.OriginalInstance).DocumentNumber,
                            stockQuantityBefore, plu.StockQuantity,
                            stockValueBefore, plu.StockValue,
                            lastPurchasePriceBefore, plu.LastPurchasePrice);

                        // Insert the updated PLU into collection.
                        updatedPlus.Add(plu);
                    }
                }

                // All updated PLUs are saved in a single call while the locks are still held. If
                // no PLU was found, an empty array is passed.
                return await pluRepository.UpdateOrCreate(updatedPlus.ToArray(), cancellationToken);
            }
        }
    }
}
