/*
 * Builds the stock statistics for a single PLU. It loads the stock transfers and stock takings
 * that mention the PLU within the optional date range, then turns each transfer, oldest created
 * first, into one StockItemStatsItem. Loading happens in two sequential phases, and each phase
 * reports paged load progress onto the caller's progress through its own wrapper. Sale transfers
 * get their ticket when the metadata carries a ticket id, and correction transfers are paired with
 * a stock taking closed at the same moment. The factory keeps no state between calls.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.NData.Extensions;
using CyroRex.Portos.Link.ExportModules.StockItemStats.Models;
using CyroRex.Portos.Link.Infrastructure.Models;
using CyroRex.Portos.Link.Infrastructure.Services;
using CyroRex.Portos.Link.Infrastructure.Services.API;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.ExportModules.StockItemStats.Services.Calculation
{
    internal sealed class StockItemStatsFactory : IStockItemStatsFactory
    {
        private readonly IStockTakingService stockTakingService;
        private readonly IStockTransferService stockTransferService;
        private readonly ITicketService ticketService;

        public StockItemStatsFactory(
            IStockTakingService stockTakingService,
            IStockTransferService stockTransferService,
            ITicketService ticketService)
        {
            // Each dependency is mandatory, so a null service fails at construction rather than
            // partway through a load.
            this.stockTakingService = stockTakingService ?? throw new ArgumentNullException(nameof(stockTakingService));
            this.stockTransferService = stockTransferService ?? throw new ArgumentNullException(nameof(stockTransferService));
            this.ticketService = ticketService ?? throw new ArgumentNullException(nameof(ticketService));
        }

        public async Task<IStockItemStats> GetStockItemStatsAsync(
            IStockItemStatsOptions options, IProgress<ProgressValue> progress, CancellationToken cancellationToken)
        {
            // Plu is the one required option; missing dates or types simply leave the query
            // unnarrowed.
            if (options == null)
                throw new ArgumentNullException(nameof(options));

            if (options.Plu == null)
                throw new ArgumentNullException(nameof(options), $"{nameof(options.Plu)} field is required.");

            // Transfers and takings load one after the other, and both wrappers report into the
            // same outer progress, so its Loaded/Total values start over for the second phase.
            var stockTransferProgress = CreateProgressForSubtask(progress, "Získavam skladové pohyby");
            var stockTransfers = await GetStockTransfersAsync(options, stockTransferProgress, cancellationToken).ConfigureAwait(false);

            var stockTakingProgress = CreateProgressForSubtask(progress, "Získavam inventúry");
            var stockTakings = await GetStockTakingsAsync(options, stockTakingProgress, cancellationToken).ConfigureAwait(false);

            var pluId = options.GetPluId();
            var stockItemStats = new StockItemStats(options);
            // Ordering by CreatedAt fixes the order of Items; ticket lookups run inside this loop
            // as one awaited call per sale transfer.
            foreach (var stockTransfer in stockTransfers.OrderBy(i => i.CreatedAt))
            {
                var stockTransferDocumentNumber = stockTransfer.Type;
                var stockTransferDate = stockTransfer.ClosedAt;

                Ticket ticket = null;
                StockTaking stockTaking = null;

                if (stockTransferDocumentNumber == StockTransferType.Sale
                    && stockTransfer.TryGetTicketIdFromMeta(out var ticketId))
                {
                    // Any failure while loading the ticket is swallowed, so the item is still
                    // added with Ticket left null.
                    try { ticket = await ticketService.Get(ticketId, cancellationToken).ConfigureAwait(false); }
                    catch (Exception)
                    {
                        // Účtenku sa nepodarilo načítať, pohyb sa spracuje bez nej.
                    }
                }
                else if (stockTransferDocumentNumber == StockTransferType.Correction)
                {
                    // Pairing uses exact equality of close times, and only the first match counts;
                    // the HasValue guard keeps takings without a close time from ever matching.
                    stockTaking = stockTakings.FirstOrDefault(i => i.ClosedAt.HasValue && i.ClosedAt == stockTransferDate);
                }


                // The item constructor throws InvalidOperationException when the transfer yields
                // no data for the PLU, and that exception ends the whole call.
                var stockItemStatsItem = new StockItemStatsItem(stockTransfer, pluId, stockTaking, ticket);
                stockItemStats.Add(stockItemStatsItem);
            }

            return stockItemStats;
        }

        private async Task<IReadOnlyCollection<StockTransfer>> GetStockTransfersAsync(
            IStockItemStatsOptions options, IProgress<LoadProgressContext> progress, CancellationToken cancellationToken)
        {
            var queryFilter = new StockTransferQueryFilter();

            // Both date bounds are inclusive and are applied to DocumentDate in the query filter.
            if (options.DateFrom.HasValue)
                queryFilter.DocumentDate.GreaterThanOrEqual(options.DateFrom.Value);

            if (options.DateTo.HasValue)
                queryFilter.DocumentDate.LessThanOrEqual(options.DateTo.Value);

            // A null or empty Types list adds no type condition, so every transfer type is loaded.
            if (options.Types?.Count > 0)
                queryFilter.Type.In(options.Types);

            var stockTransfers = await stockTransferService.GetAllAsync(queryFilter, pageSize: 1000, progress, cancellationToken)
                .ConfigureAwait(false);

            // The PLU filter runs in memory after all pages are fetched, so the query itself
            // returns every transfer in the range.
            var pluId = options.GetPluId();
            return stockTransfers
                .Where(i => i.ContainsPlu(pluId))
                .ToArray();
        }

        private async Task<IReadOnlyCollection<StockTaking>> GetStockTakingsAsync(
            IStockItemStatsOptions options, IProgress<LoadProgressContext> progress, CancellationToken cancellationToken)
        {
            var queryFilter = new StockTakingQueryFilter();

            // Takings are bounded by CreatedAt rather than DocumentDate and have no type filter;
            // corrections are later matched to them by ClosedAt.
            if (options.DateFrom.HasValue)
                queryFilter.CreatedAt.GreaterThanOrEqual(options.DateFrom.Value);

            if (options.DateTo.HasValue)
                queryFilter.CreatedAt.LessThanOrEqual(options.DateTo.Value);

            var stockTakings = await stockTakingService.GetAllAsync(queryFilter, pageSize: 100, progress, cancellationToken)
                .ConfigureAwait(false);

            var pluId = options.GetPluId();
            return stockTakings
                .Where(i => i.ContainsPlu(pluId))
                .ToArray();
        }

        /// <summary>
        /// Progress&lt;T&gt; posts each report through the context captured when the wrapper is
        /// created; the callback builds a message of the prefix, a newline, then counts such as
        /// (250 z 1000).
        /// </summary>
        private IProgress<LoadProgressContext> CreateProgressForSubtask(IProgress<ProgressValue> progress, string messagePrefix) =>
            new Progress<LoadProgressContext>(p =>
            {
                var message = $"{messagePrefix}{Environment.NewLine}({p.Loaded} z {p.Total})";
                progress.Report(ProgressValue.Create(p.Loaded, p.Total, message));
            });
    }
}
