/*
 * Gathers sale statistics by loading stock transfers and tickets for the option's date range and
 * types, pairing them into purchase contexts and keeping those the options filter accepts. It then
 * loads article categories, the PLU list and the domestic currency, and feeds the filtered
 * contexts into a SaleStats model. Progress is reported through a fixed-length adapter before each
 * stage, so the stages run strictly in sequence. Cancellation is passed to every service call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using CyroRex.Data.Querying;
using CyroRex.NData.Extensions;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Link.Modules.SaleStats.Models;
using CyroRex.Portos.Link.Modules.SaleStats.Services.Calculation;
using CyroRex.Portos.Link.Shared.Models;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;

namespace CyroRex.Portos.Link.Modules.SaleStats.Services;

internal sealed class SaleStatsFactory : ISaleStatsFactory
{
	private readonly IArticleCategoryManager articleCategoryService;

	private readonly ICurrencyManager currencyService;

	private readonly IPluManager pluService;

	private readonly IStockTransferManager stockTransferService;

	private readonly ITicketManager ticketService;

	private readonly ILogger logger;

	public SaleStatsFactory(
		ILoggerFactory loggerFactory,
		IArticleCategoryManager articleCategoryService,
		ICurrencyManager currencyService, 
		IPluManager pluService,
		IStockTransferManager stockTransferService,
		ITicketManager ticketService)
	{
		// The factory is checked separately because CreateLogger is called on it before the other
		// dependencies are checked as they are assigned.
		if (loggerFactory == null)
		{
			throw new ArgumentNullException(nameof(loggerFactory));
		}

		logger = loggerFactory.CreateLogger<SaleStatsFactory>();

		this.articleCategoryService = articleCategoryService ?? throw new ArgumentNullException(nameof(articleCategoryService));
		this.currencyService = currencyService ?? throw new ArgumentNullException(nameof(currencyService));
		this.pluService = pluService ?? throw new ArgumentNullException(nameof(pluService));
		this.stockTransferService = stockTransferService ?? throw new ArgumentNullException(nameof(stockTransferService));
		this.ticketService = ticketService ?? throw new ArgumentNullException(nameof(ticketService));
	}

	public async Task<IReadOnlySaleStats> GetSaleStatsAsync(ISaleStatsOptions options, IProgress<ProgressUpdate> progress, CancellationToken cancellationToken)
	{
		if (options == null)
		{
			throw new ArgumentNullException(nameof(options));
		}

		if (progress == null)
		{
			throw new ArgumentNullException(nameof(progress));
		}

		// Must equal the number of Report calls below, which is seven at one step each; adding or
		// removing a stage means changing this count.
		const int REPORTS = 7;

		var progressAdapter = new ProgressUpdateAdapter(REPORTS, progress);

		progressAdapter.Report("Získavam skladové pohyby.", 1);

		var stockTransfersQueryResult = await GetStockTransfersAsync(options, cancellationToken)
			.ConfigureAwait(continueOnCapturedContext: false);

		progressAdapter.Report("Získavam doklady.", 1);

		var ticketsQueryResult = await GetTicketsAsync(options, cancellationToken)
			.ConfigureAwait(continueOnCapturedContext: false);

		progressAdapter.Report("Párujem skladové pohyby s dokladmi.", 1);

		// Transfers and tickets are paired first and options.Filter runs on each pairing. ToArray
		// evaluates the filter once, before the later awaits.
		var purchaseContexts = PurchaseContextCollection.Create(stockTransfersQueryResult.Items, ticketsQueryResult.Items)
			.Where(i => options.Filter(i))
			.ToArray();

		progressAdapter.Report("Získavam tovarové skupiny.", 1);

		var articleCategories = await articleCategoryService
			.GetAllAsync(cancellationToken)
			.ConfigureAwait(continueOnCapturedContext: false);

		progressAdapter.Report("Získavam zoznam tovarov.", 1);

		var plusQueryResult = await pluService.GetAllAsync(cancellationToken)
			.ConfigureAwait(continueOnCapturedContext: false);

		progressAdapter.Report("Získavam domácu menu.", 1);

		var domesticCurrency = await currencyService.GetDomesticAsync(cancellationToken)
			.ConfigureAwait(continueOnCapturedContext: false);

		// Combines the category list with the PLU items so SaleStats can place each article under
		// its category.
		var articleCategoryHelper = new ArticleCategoryHelper(articleCategories, plusQueryResult.Items);

		progressAdapter.Report("Kalkulujem štatistiky.", 1);

		// The domestic currency label is passed in alongside the options; AddRange feeds in every
		// filtered purchase context.
		var result = new Models.SaleStats(articleCategoryHelper, options, domesticCurrency.Label)
			.AddRange(purchaseContexts);

		// Counts PLU entries across all groups and categories only for the log line; the returned
		// result is not changed.
		var totalPluCount = result.Groups
			.SelectMany(g => g.ArticleCategories)
			.SelectMany(ac => ac.Plus)
			.Count();

		logger.LogInformation("Sale stats calculation completed (plus count: {plusCount}).", totalPluCount);

		return result;
	}

	/// <summary>
	/// An unset date leaves that side of the range open, and a set one is inclusive on
	/// DocumentDate. A null or empty Types list adds no type condition at all.
	/// </summary>
	private Task<IQueryResult<StockTransfer>> GetStockTransfersAsync(ISaleStatsOptions options, CancellationToken cancellationToken)
	{
		if (options == null)
		{
			throw new ArgumentNullException(nameof(options));
		}

		StockTransferQueryFilter filter = new();

		if (options.DateFrom.HasValue)
		{
			filter.DocumentDate
				.GreaterThanOrEqual(options.DateFrom.Value);
		}

		if (options.DateTo.HasValue)
		{
			filter.DocumentDate
				.LessThanOrEqual(options.DateTo.Value);
		}

		if (options.Types?.Any() == true)
		{
			filter.Type.In(options.Types);
		}

		StockTransferQuery query = new() { Filter = filter };

		return stockTransferService.GetAllAsync(query, cancellationToken);
	}

	private Task<IQueryResult<Ticket>> GetTicketsAsync(ISaleStatsOptions options, CancellationToken cancellationToken)
	{
		if (options == null)
		{
			throw new ArgumentNullException(nameof(options));
		}

		// The filter is taken from the query itself, so the conditions added below end up in the
		// query that is sent.
		TicketQuery query = new();
		TicketQueryFilter filter = query.Filter;

		// Tickets are fetched only when sales are wanted. For example, a Types list without Sale
		// returns an empty result with count 0 and no service call. A null or empty list falls
		// through and fetches tickets.
		if (options.Types?.Count > 0 && !options.Types.Contains(StockTransferType.Sale))
		{
			return Task.FromResult(new QueryResult<Ticket>(query, Array.Empty<Ticket>(), 0) as IQueryResult<Ticket>);
		}

		// Tickets are bounded by CloseDate, unlike transfers, which use DocumentDate.
		if (options.DateFrom.HasValue)
		{
			filter.CloseDate.GreaterThanOrEqual(options.DateFrom.Value);
		}

		if (options.DateTo.HasValue)
		{
			filter.CloseDate.LessThanOrEqual(options.DateTo.Value);
		}

		return ticketService.GetAllAsync(query, cancellationToken);
	}
}
