using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Modules.Plus.Configuration;
using CyroRex.Portos.Link.Modules.Plus.Factories;
using CyroRex.Portos.Link.Modules.Plus.Models;

namespace CyroRex.Portos.Link.Modules.Plus.Services;

/// <summary>
/// Gathers the rows of an import and matches them against the server's stock context: VATs first,
/// since the PLU prices are computed with their rates, then the other data sets.
/// </summary>
internal sealed class StockDeltaContextBuilder : IStockDeltaContextBuilder
{
    /// <summary>
    /// These collect rows across Add calls until Build.
    /// </summary>
    private readonly IStockContext stockContext;
    private readonly string currencyLabel;
    private readonly IPlusModuleSettings settings;
    private readonly List<IPartialArticleCategory> articleCategories = new();
    private readonly List<IPartialCompany> companies = new();
    private readonly List<IPartialOrderEndpoint> orderEndpoints = new();
    private readonly List<IPartialPlu> plus = new();
    private readonly List<IPartialStock> stocks = new();
    private readonly List<IPartialVat> vats = new();

    public StockDeltaContextBuilder(IStockContext stockContext, string currencyLabel, IPlusModuleSettings settings)
    {
        this.stockContext = stockContext ?? throw new ArgumentNullException(nameof(stockContext));
        this.currencyLabel = currencyLabel ?? throw new ArgumentNullException(nameof(currencyLabel));
        this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
    }

    /// <summary>
    /// Appends, so calling again adds to the earlier rows rather than replacing them, and
    /// duplicates are kept. A null sequence throws from AddRange.
    /// </summary>
    public IStockDeltaContextBuilder AddArticleCategories(IEnumerable<IPartialArticleCategory> articleCategories)
    {
        this.articleCategories.AddRange(articleCategories);
        return this;
    }

    public IStockDeltaContextBuilder AddCompanies(IEnumerable<IPartialCompany> companies)
    {
        this.companies.AddRange(companies);
        return this;
    }

    public IStockDeltaContextBuilder AddOrderEndpoints(IEnumerable<IPartialOrderEndpoint> orderEndpoints)
    {
        this.orderEndpoints.AddRange(orderEndpoints);
        return this;
    }

    public IStockDeltaContextBuilder AddPlus(IEnumerable<IPartialPlu> plus)
    {
        this.plus.AddRange(plus);
        return this;
    }

    public IStockDeltaContextBuilder AddStocks(IEnumerable<IPartialStock> stocks)
    {
        this.stocks.AddRange(stocks);
        return this;
    }

    public IStockDeltaContextBuilder AddVats(IEnumerable<IPartialVat> vats)
    {
        this.vats.AddRange(vats);
        return this;
    }

    /// <summary>
    /// The Add lists are never cleared, so each call builds fresh delta collections from everything
    /// added so far.
    /// </summary>
    public IStockDeltaContext Build()
    {
        var vatDeltas = new VatDeltaCollection(stockContext.Vats, new VatFactory(new VatFactoryOptions(settings.DefaultVatCategory, default)));
        // Imported VATs go in before the filler entries below, which are added only for categories
        // that no imported row names.
        vatDeltas.AddRange(vats);
        // The server's VATs the import leaves out stay as they are; the stock transfers take their rates.
        vatDeltas.AddRange(stockContext.Vats
            .Where(i => !vats.Any(v => v.Category == i.Category))
            .Select(i => (IPartialVat)new UnchangedVat(i.Category))
            .ToList());

        // New categories start with an empty label and description, which the row's BindTo then
        // fills.
        var articleCategoryDeltas = new ArticleCategoryDeltaCollection(stockContext.ArticleCategories, new ModelFactory<ArticleCategory>(() => new ArticleCategory("", "")));
        articleCategoryDeltas.AddRange(articleCategories);

        var companyDeltas = new CompanyDeltaCollection(stockContext.Companies, new ModelFactory<Company>(() => new Company()));
        companyDeltas.AddRange(companies);

        var orderEndpointDeltas = new OrderEndpointDeltaCollection(stockContext.OrderEndpoints, new OrderEndpointFactory());
        orderEndpointDeltas.AddRange(orderEndpoints);

        var stockDeltas = new StockDeltaCollection(stockContext.Stocks, new StockFactory(new StockFactoryOptions(settings.DefaultStockName)));
        stockDeltas.AddRange(stocks);

        // Codes already used on the server or in the import are not handed out to new PLUs.
        var pluCodeProviderBuilder = new PluCodeProviderBuilder().AddData(stockContext.Plus);
        // Only rows with a code above zero and a stock name reserve a code; rows without one
        // reserve nothing.
        foreach (var partial in plus)
        {
            if (partial.TryGetPluId(out var pluId))
            {
                pluCodeProviderBuilder.AddData(pluId);
            }
        }

        var pluFactory = new PluFactory(new PluFactoryOptions(
            currencyLabel,
            settings.DefaultArticleCategoryLabel,
            settings.DefaultStockName,
            settings.DefaultPluType,
            settings.DefaultUnit,
            settings.DefaultVatCategory));
        // The VAT deltas, holding both the imported and the unchanged server VATs, go to the PLU
        // deltas; this is why they are built first.
        var pluDeltas = new PluDeltaCollection(stockContext.Plus, pluFactory, pluCodeProviderBuilder.Build(), vatDeltas, currencyLabel, settings.MatchByNameWhenPluCodeMissing);
        pluDeltas.AddRange(plus);

        // This counts only what was handed to the Add methods. Server data and the unchanged VATs
        // added above don't make a context non-empty.
        var isEmpty = articleCategories.Count + companies.Count + orderEndpoints.Count + plus.Count + stocks.Count + vats.Count == 0;
        return new StockDeltaContext(articleCategoryDeltas, companyDeltas, orderEndpointDeltas, pluDeltas, stockDeltas, vatDeltas, isEmpty);
    }
}

/// <summary>
/// A VAT the import leaves as it is.
/// </summary>
internal sealed class UnchangedVat : IPartialVat
{
    public UnchangedVat(VatCategory category) => Category = category;

    public VatCategory Category { get; }

    /// <summary>
    /// Never changes the model, so a server VAT left out of the import records no change.
    /// </summary>
    public bool BindTo(VatModel model) => false;
}

/// <summary>
/// The deltas of one import, per data set.
/// </summary>
internal sealed class StockDeltaContext : IStockDeltaContext
{
    private readonly bool isEmpty;

    public StockDeltaContext(
        ArticleCategoryDeltaCollection articleCategories,
        CompanyDeltaCollection companies,
        OrderEndpointDeltaCollection orderEndpoints,
        PluDeltaCollection plus,
        StockDeltaCollection stocks,
        VatDeltaCollection vats,
        bool isEmpty)
    {
        this.isEmpty = isEmpty;
        ArticleCategories = articleCategories;
        Companies = companies;
        OrderEndpoints = orderEndpoints;
        Plus = plus;
        Stocks = stocks;
        Vats = vats;
    }

    public ArticleCategoryDeltaCollection ArticleCategories { get; }

    public CompanyDeltaCollection Companies { get; }

    public OrderEndpointDeltaCollection OrderEndpoints { get; }

    public PluDeltaCollection Plus { get; }

    public StockDeltaCollection Stocks { get; }

    public VatDeltaCollection Vats { get; }

    /// <summary>
    /// Only the data sets whose flags are set are marked; the others keep their deltas.
    /// </summary>
    public void MarkAllForDelete(StockContextMaskOptions options)
    {
        if (options.HasFlag(StockContextMaskOptions.ArticleCategories)) ArticleCategories.MarkAllForDelete();
        if (options.HasFlag(StockContextMaskOptions.Companies)) Companies.MarkAllForDelete();
        if (options.HasFlag(StockContextMaskOptions.OrderEndpoints)) OrderEndpoints.MarkAllForDelete();
        if (options.HasFlag(StockContextMaskOptions.Plus)) Plus.MarkAllForDelete();
        if (options.HasFlag(StockContextMaskOptions.Stocks)) Stocks.MarkAllForDelete();
        if (options.HasFlag(StockContextMaskOptions.Vats)) Vats.MarkAllForDelete();
    }

    /// <summary>
    /// A PLU with a PRIJEM quantity counts as pending even when none of its fields changed.
    /// </summary>
    public bool ContainsPendingItem(StockContextMaskOptions options = StockContextMaskOptions.All)
        => (options.HasFlag(StockContextMaskOptions.ArticleCategories) && ArticleCategories.ContainsPendingItem())
            || (options.HasFlag(StockContextMaskOptions.Companies) && Companies.ContainsPendingItem())
            || (options.HasFlag(StockContextMaskOptions.OrderEndpoints) && OrderEndpoints.ContainsPendingItem())
            || (options.HasFlag(StockContextMaskOptions.Plus) && (Plus.ContainsPendingItem() || Plus.Any(i => i.StockQuantityDelta.HasValue)))
            || (options.HasFlag(StockContextMaskOptions.Stocks) && Stocks.ContainsPendingItem())
            || (options.HasFlag(StockContextMaskOptions.Vats) && Vats.ContainsPendingItem());

    /// <summary>
    /// True when the import held no rows at all.
    /// </summary>
    public bool IsEmpty() => isEmpty;
}
