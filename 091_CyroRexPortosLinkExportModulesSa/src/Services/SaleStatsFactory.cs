/*
 * Builds a sale statistics model. It loads stock transfers and tickets for the option's date range
 * and merges them into purchase contexts, keeping those that `options.Filter` accepts. It then
 * loads article categories, plus and the domestic currency label, and hands them to `SaleStats`
 * together with the analytical groups from the module settings. Each load is awaited before the
 * next one starts. Every paged load reports through its own adapter that rewrites loaded/total
 * counts into the caller's `ProgressValue` with a subtask message.
 */
using Microsoft.Extensions.Logging;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.NData.Extensions;
using CyroRex.Portos.Link.ExportModules.SaleStats.Configuration;
using CyroRex.Portos.Link.ExportModules.SaleStats.Models;
using CyroRex.Portos.Link.Infrastructure.Models;
using CyroRex.Portos.Link.Infrastructure.Services;
using CyroRex.Portos.Link.Infrastructure.Services.API;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.ExportModules.SaleStats.Services
{
    internal sealed class SaleStatsFactory : ISaleStatsFactory
    {
        private readonly ISaleStatsExportModuleSettings moduleSettings;
        private readonly IArticleCategoryService articleCategoryService;
        private readonly ICurrencyService currencyService;
        private readonly IPluService pluService;
        private readonly IStockTransferService stockTransferService;
        private readonly ITicketService ticketService;
        private readonly ILogger logger;
        
        /// <summary>
        /// The logger factory is checked on its own because it is used to create the logger rather
        /// than stored, so a null would otherwise surface as a `NullReferenceException`.
        /// </summary>
        public SaleStatsFactory(ILoggerFactory loggerFactory, ISaleStatsExportModuleSettings moduleSettings, IArticleCategoryService articleCategoryService, ICurrencyService currencyService, IPluService pluService, IStockTransferService stockTransferService, ITicketService ticketService)
        {
            if (loggerFactory is null)
            {
                throw new ArgumentNullException(nameof(loggerFactory));
            }

            this.logger = loggerFactory.CreateLogger<SaleStatsFactory>();
            this.moduleSettings = moduleSettings ?? throw new ArgumentNullException(nameof(moduleSettings));
            this.articleCategoryService = articleCategoryService ?? throw new ArgumentNullException(nameof(articleCategoryService));
            this.currencyService = currencyService ?? throw new ArgumentNullException(nameof(currencyService));
            this.pluService = pluService ?? throw new ArgumentNullException(nameof(pluService));
            this.stockTransferService = stockTransferService ?? throw new ArgumentNullException(nameof(stockTransferService));
            this.ticketService = ticketService ?? throw new ArgumentNullException(nameof(ticketService));
        }

        public async Task<Models.SaleStats> GetSaleStatsAsync(ISaleStatsOptions options, IProgress<ProgressValue> progress, CancellationToken cancellationToken)
        {
            if (options is null)
            {
                throw new ArgumentNullException(nameof(options));
            }

            if (progress is null)
            {
                throw new ArgumentNullException(nameof(progress));
            }

            // Each subtask gets a fresh adapter, so the reported counts restart for every load
            // instead of accumulating across the whole run.
            var stockTransferProgress = this.CreateProgressForSubtask(progress, "Získavam skladové pohyby");
            var stockTransfers = await this.GetStockTransfersAsync(options, stockTransferProgress, cancellationToken)
                .ConfigureAwait(false);

            var ticketProgress = this.CreateProgressForSubtask(progress, "Získavam doklady");
            var tickets = await this.GetTicketsAsync(options, ticketProgress, cancellationToken)
                .ConfigureAwait(false);

            // The filter is applied before any statistics exist, so rejected contexts never reach
            // `AddRange`. `ToArray` materializes the result once, so its `Length` can be logged
            // and the same items passed to `AddRange`.
            var purchaseContexts = PurchaseContextCollection
                .Create(stockTransfers, tickets)
                .Where(i => options.Filter(i))
                .ToArray();

            var articleCategories = await this.articleCategoryService
                .GetAll(new ArticleCategoryQuery(), cancellationToken)
                .ConfigureAwait(false);

            var progressPlus = this.CreateProgressForSubtask(progress, "Získavam zoznam tovarov");
            // The same 1000 argument is passed here as to the stock transfer and ticket loads.
            var plus = await this.pluService
                .GetAllAsync(new PluQueryFilter() { }, 1000, progressPlus, cancellationToken)
                .ConfigureAwait(false);

            var currencyLabel = await this.currencyService.GetDomesticCurrencyLabel(cancellationToken)
                .ConfigureAwait(false);

            // The helper is given both the categories and the plus, which ties each plu to its
            // category while purchase contexts are added to the stats.
            var articleCategoryHelper = new ArticleCategoryHelper(articleCategories, plus);
            var analyticalGroups = this.moduleSettings.AnalyticalGroups;

            this.logger.LogInformation(
                "Sale stats calculation for date range: {dateFrom} - {dateTo}. Found {stockTransfersCount} stock transfer(s), {ticketsCount} tickets, {purchaseContextsCount} purchase contexts determined from stock transfers and tickets, {acCount} article categories and {plusCount} plus. {groupsCount} analytical group(s) loaded from configuration.",
                options.DateFrom,
                options.DateTo,
                stockTransfers.Count,
                tickets.Count,
                purchaseContexts.Length,
                articleCategories.Length,
                plus.Count,
                analyticalGroups.Count);

            var stats = new Models.SaleStats(analyticalGroups, articleCategoryHelper, options, currencyLabel)
                .AddRange(purchaseContexts);

            // This counts nested entries across all groups. For example, two groups holding three
            // and one categories with two plus each give 8, and a plu listed under two categories
            // is counted twice.
            var statsPlusCount = stats.Groups
                .SelectMany(g => g.ArticleCategories)
                .SelectMany(ac => ac.Plus)
                .Count();

            this.logger.LogInformation("Sale stats calculation completed (plus count: {plusCount}).", statsPlusCount);
            return stats;
        }

        private Task<IReadOnlyList<StockTransfer>> GetStockTransfersAsync(
            ISaleStatsOptions options,
            IProgress<LoadProgressContext> progress,
            CancellationToken cancellationToken)
        {
            if (options is null)
            {
                throw new ArgumentNullException(nameof(options));
            }

            var filter = new StockTransferQueryFilter();

            // Both date bounds are inclusive and each is optional. Setting only `DateFrom` keeps
            // every transfer from that date onward.
            if (options.DateFrom.HasValue)
            {
                filter.DocumentDate.GreaterThanOrEqual(options.DateFrom.Value);
            }

            if (options.DateTo.HasValue)
            {
                filter.DocumentDate.LessThanOrEqual(options.DateTo.Value);
            }

            // `options.Types` is passed without a null check, so its value depends entirely on the
            // `ISaleStatsOptions` implementation.
            filter.Type.In(options.Types);

            return stockTransferService.GetAllAsync(filter, 1000, progress, cancellationToken);
        }

        private Task<IReadOnlyList<Ticket>> GetTicketsAsync(
            ISaleStatsOptions options,
            IProgress<LoadProgressContext> progress,
            CancellationToken cancellationToken)
        {
            if (options is null)
            {
                throw new ArgumentNullException(nameof(options));
            }

            // nie su zaskrtnute doklady alebo ti niesu doklady
            if ((options.Types?.Count > 0) && (!options.Types.Contains(StockTransferType.Sale)))
            {                
                // This branch is taken only when `Types` is non-null, non-empty and lacks `Sale`,
                // and it skips the ticket query entirely. A null `Types` makes the `?.Count > 0`
                // test false, so an empty or null `Types` still loads tickets.
                return Task.FromResult<IReadOnlyList<Ticket>>(new List<mPOS.Core.Models.Ticket>(0));
            }

            var filter = new TicketQueryFilter();

            // Tickets are bounded by their close date, whereas stock transfers are bounded by
            // their document date.
            if (options.DateFrom.HasValue)
            {
                filter.CloseDate.GreaterThanOrEqual(options.DateFrom.Value);
            }

            if (options.DateTo.HasValue)
            {
                filter.CloseDate.LessThanOrEqual(options.DateTo.Value);
            }

            return ticketService.GetAllAsync(filter, 1000, progress, cancellationToken);
        }

        /// <summary>
        /// `Progress&lt;T&gt;` runs its callback on the synchronization context captured here, or
        /// on the thread pool if none exists, so reports can arrive after the awaited load has
        /// returned.
        /// </summary>
        private IProgress<LoadProgressContext> CreateProgressForSubtask(IProgress<ProgressValue> progress, string messagePrefix)
        {
            return new Progress<LoadProgressContext>(p =>
            {
                // For example, 250 of 1000 loaded produces the prefix, a newline, then "(250 z
                // 1000)".
                var message = $"{messagePrefix}{Environment.NewLine}({p.Loaded} z {p.Total})";
                progress.Report(ProgressValue.Create(p.Loaded, p.Total, message));
            });
        }
    }
}
