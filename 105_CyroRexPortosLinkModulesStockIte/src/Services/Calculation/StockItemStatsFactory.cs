/*
 * Gathers a stock card's history. It loads the stock transfers and stock takings in the options'
 * date range, keeps only those that contain the options' PLU, and turns each transfer into a stats
 * item. Sale transfers get the ticket named in their metadata, and correction transfers get the
 * stock taking closed at the same moment. The two queries run one after the other, and the three
 * injected managers must be non-null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Data.Querying;
using CyroRex.Math;
using CyroRex.NData.Extensions;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Link.Modules.StockItemStats.Models;
using CyroRex.Portos.Link.Shared.Models;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;

namespace CyroRex.Portos.Link.Modules.StockItemStats.Services.Calculation;

internal sealed class StockItemStatsFactory : IStockItemStatsFactory
{
    private readonly IStockTakingManager stockTakingManager;
    private readonly IStockTransferManager stockTransferManager;
    private readonly ITicketManager ticketManager;

    public StockItemStatsFactory(IStockTakingManager stockTakingService, IStockTransferManager stockTransferService, ITicketManager ticketService)
    {
        this.stockTakingManager = stockTakingService ?? throw new ArgumentNullException(nameof(stockTakingService));
        this.stockTransferManager = stockTransferService ?? throw new ArgumentNullException(nameof(stockTransferService));
        this.ticketManager = ticketService ?? throw new ArgumentNullException(nameof(ticketService));
    }

    public async Task<IStockItemStats> GetStockItemStatsAsync(IStockItemStatsOptions options, IProgress<ProgressUpdate>? progress = null, CancellationToken cancellationToken = default)
    {
        if (options is null)
        {
            throw new ArgumentNullException(nameof(options));
        }

        // The adapter is given 2 steps, matching the two Report calls below that each advance it
        // by 1.
        var progressAdapter = new ProgressUpdateAdapter(2, progress);

        progressAdapter.Report("Získavam skladové pohyby.", 1);

        var stockTransfers = await this.GetStockTransfersAsync(options, cancellationToken).ConfigureAwait(false);

        progressAdapter.Report("Získavam inventúry.", 1);

        var stockTakings = await this.GetStockTakingsAsync(options, cancellationToken).ConfigureAwait(false);

        var pluId = options.GetPluId();

        var stats = new StockItemStats(options);

        // Items are added in CreatedAt order, so the stats list and the exported table read
        // chronologically; stock takings are matched by ClosedAt instead.
        foreach (var stockTransfer in stockTransfers.OrderBy(i => i.CreatedAt))
        {
            var stockTransferDate = stockTransfer.ClosedAt;

            Ticket? ticket = null;
            StockTaking? stockTaking = null;

            if (stockTransfer.Type == StockTransferType.Sale)
            {
                // If the metadata carries no ticket id, or fetching the ticket throws, the item is
                // still added with a null ticket.
                if (stockTransfer.TryGetTicketIdFromMeta(out var ticketId))
                {
                    try
                    {
                        ticket = await this.ticketManager.GetAsync(ticketId, cancellationToken).ConfigureAwait(false);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else if (stockTransfer.Type == StockTransferType.Correction)
            {
                // A correction is linked to a stock taking only when that stock taking has a
                // closing time equal to the transfer's ClosedAt; if several match, the first wins,
                // and if none match the item gets a null stock taking.
                stockTaking = stockTakings.FirstOrDefault(i => i.ClosedAt.HasValue && i.ClosedAt == stockTransferDate);
            }

            var statsItem = new StockItemStatsItem(stockTransfer, pluId, stockTaking, ticket);

            stats.Add(statsItem);
        }

        return stats;
    }

    private async Task<IReadOnlyCollection<StockTransfer>> GetStockTransfersAsync(IStockItemStatsOptions options, CancellationToken cancellationToken)
    {
        if (options is null)
        {
            throw new ArgumentNullException(nameof(options));
        }

        var filter = new StockTransferQueryFilter();

        // Transfers are bounded by DocumentDate, while stock takings below are bounded by
        // CreatedAt; either bound is left open when it is not set.
        if (options.DateFrom.HasValue)
        {
            filter.DocumentDate.GreaterThanOrEqual(options.DateFrom.Value);
        }

        if (options.DateTo.HasValue)
        {
            filter.DocumentDate.LessThanOrEqual(options.DateTo.Value);
        }

        // A null or empty Types list adds no type condition, so transfers of every type are
        // returned.
        if ((options.Types?.Count ?? 0) > 0)
        {
            filter.Type.In(options.Types!);
        }

        var query = new StockTransferQuery
        {
            Filter = filter,
        };

        var ret = await this.stockTransferManager.GetAllAsync(query, cancellationToken).ConfigureAwait(false);

        var pluId = options.GetPluId();

        // The query above sets no PLU condition, so transfers that don't touch this stock card are
        // removed here.
        return ret.Items.Where(i => i.ContainsPlu(pluId)).ToArray();
    }

    private async Task<IReadOnlyCollection<StockTaking>> GetStockTakingsAsync(IStockItemStatsOptions options, CancellationToken cancellationToken)
    {
        var filter = new StockTakingQueryFilter();

        if (options.DateFrom.HasValue)
        {
            filter.CreatedAt.GreaterThanOrEqual(options.DateFrom.Value);
        }

        if (options.DateTo.HasValue)
        {
            filter.CreatedAt.LessThanOrEqual(options.DateTo.Value);
        }

        var pluId = options.GetPluId();

        // Stock takings are narrowed in the query by PLU code and stock name, then checked again
        // with ContainsPlu below.
        filter.ItemPluCode.Equal(pluId.Code);
        filter.ItemPluStockName.Equal(pluId.StockName);

        var query = new StockTakingQuery
        {
            Filter = filter,
        };

        var ret = await this.stockTakingManager.GetAllAsync(query, cancellationToken).ConfigureAwait(false);

        return ret
            .Where(i => i.ContainsPlu(pluId))
            .ToArray();
    }
}
