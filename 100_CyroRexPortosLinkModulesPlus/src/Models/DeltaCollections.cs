using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Business.Models.Synchronization;
using CyroRex.Portos.Link.Modules.Plus.Services;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace CyroRex.Portos.Link.Modules.Plus.Models;

/// <summary>
/// Article category deltas; a row matches the category with its label.
/// </summary>
internal sealed class ArticleCategoryDeltaCollection : DeltaCollection<ArticleCategoryDelta, ArticleCategory, IPartialArticleCategory>
{
    public ArticleCategoryDeltaCollection(IReadOnlyCollection<ArticleCategory> models, IFactory<ArticleCategory> modelFactory)
        : base(models, modelFactory) { }

    protected override bool TryGetBindingTarget(IReadOnlyCollection<ArticleCategory> candidates, IPartialArticleCategory partial, [NotNullWhen(true)] out ArticleCategory? target)
        => (target = candidates.FirstOrDefault(i => i.Label == partial.Label)) is not null;

    protected override ArticleCategoryDelta CreateDelta(IPartialArticleCategory partial, ArticleCategory? originalModel, ArticleCategory? newModel, bool isModelChanged)
        => new(originalModel, newModel, isModelChanged);
}

/// <summary>
/// Business partner deltas; a row matches the partner with its company registration number.
/// </summary>
internal sealed class CompanyDeltaCollection : DeltaCollection<CompanyDelta, Company, IPartialCompany>
{
    public CompanyDeltaCollection(IReadOnlyCollection<Company> models, IFactory<Company> modelFactory)
        : base(models, modelFactory) { }

    protected override bool TryGetBindingTarget(IReadOnlyCollection<Company> candidates, IPartialCompany partial, [NotNullWhen(true)] out Company? target)
        => (target = candidates.FirstOrDefault(i => i.CRN == partial.CRN)) is not null;

    protected override CompanyDelta CreateDelta(IPartialCompany partial, Company? originalModel, Company? newModel, bool isModelChanged)
        => new(originalModel, newModel, isModelChanged);
}

/// <summary>
/// Order endpoint deltas; a row matches the endpoint with its name.
/// </summary>
internal sealed class OrderEndpointDeltaCollection : DeltaCollection<OrderEndpointDelta, OrderEndpoint, IPartialOrderEndpoint>
{
    public OrderEndpointDeltaCollection(IReadOnlyCollection<OrderEndpoint> models, IFactory<OrderEndpoint> modelFactory)
        : base(models, modelFactory) { }

    protected override bool TryGetBindingTarget(IReadOnlyCollection<OrderEndpoint> candidates, IPartialOrderEndpoint partial, [NotNullWhen(true)] out OrderEndpoint? target)
        => (target = candidates.FirstOrDefault(i => i.Name == partial.Name)) is not null;

    protected override OrderEndpointDelta CreateDelta(IPartialOrderEndpoint partial, OrderEndpoint? originalModel, OrderEndpoint? newModel, bool isModelChanged)
        => new(originalModel, newModel, isModelChanged);
}

/// <summary>
/// Stock deltas; a row matches the stock with its name.
/// </summary>
internal sealed class StockDeltaCollection : DeltaCollection<StockDelta, Stock, IPartialStock>
{
    public StockDeltaCollection(IReadOnlyCollection<Stock> models, IFactory<Stock> modelFactory)
        : base(models, modelFactory) { }

    protected override bool TryGetBindingTarget(IReadOnlyCollection<Stock> candidates, IPartialStock partial, [NotNullWhen(true)] out Stock? target)
        => (target = candidates.FirstOrDefault(i => i.Name == partial.Name)) is not null;

    protected override StockDelta CreateDelta(IPartialStock partial, Stock? originalModel, Stock? newModel, bool isModelChanged)
        => new(originalModel, newModel, isModelChanged);
}

/// <summary>
/// VAT deltas; a row matches the VAT of its category.
/// </summary>
internal sealed class VatDeltaCollection : DeltaCollection<VatDelta, VatModel, IPartialVat>, IVatRateProvider
{
    public VatDeltaCollection(IReadOnlyCollection<VatModel> models, IFactory<VatModel> modelFactory)
        : base(models, modelFactory) { }

    protected override bool TryGetBindingTarget(IReadOnlyCollection<VatModel> candidates, IPartialVat partial, [NotNullWhen(true)] out VatModel? target)
        => (target = candidates.FirstOrDefault(i => i.Category == partial.Category)) is not null;

    protected override VatDelta CreateDelta(IPartialVat partial, VatModel? originalModel, VatModel? newModel, bool isModelChanged)
        => new(originalModel, newModel, isModelChanged);

    /// <summary>
    /// The rate after the sync: a VAT row of the import wins over the server's VAT.
    /// </summary>
    public bool TryGetVatRate(VatCategory category, out VatRate rate)
    {
        var vat = this.LastOrDefault(i => i.NewInstance?.Category == category)?.NewInstance
            ?? models.FirstOrDefault(i => i.Category == category);
        rate = vat?.Rate ?? default;
        return vat is not null;
    }
}

/// <summary>
/// PLU deltas. A row matches the PLU with its id (stock and code); a row without a code matches the
/// PLU of the same name in its stock when the settings say so, and a new PLU gets the next free code
/// of its stock. The price excluding VAT of a row is turned into the retail price with the VAT rate
/// of the PLU's category.
/// </summary>
internal sealed class PluDeltaCollection : DeltaCollection<PluDelta, Plu, IPartialPlu>, IPluProvider
{
    private readonly IPluCodeProvider pluCodeProvider;
    private readonly IVatRateProvider vatRateProvider;
    private readonly string currencyLabel;
    private readonly bool matchByNameWhenPluCodeMissing;

    public PluDeltaCollection(
        IReadOnlyCollection<Plu> models,
        IFactory<Plu> modelFactory,
        IPluCodeProvider pluCodeProvider,
        IVatRateProvider vatRateProvider,
        string currencyLabel,
        bool matchByNameWhenPluCodeMissing)
        : base(models, modelFactory)
    {
        this.pluCodeProvider = pluCodeProvider ?? throw new ArgumentNullException(nameof(pluCodeProvider));
        this.vatRateProvider = vatRateProvider ?? throw new ArgumentNullException(nameof(vatRateProvider));
        this.currencyLabel = currencyLabel ?? throw new ArgumentNullException(nameof(currencyLabel));
        this.matchByNameWhenPluCodeMissing = matchByNameWhenPluCodeMissing;
    }

    protected override bool TryGetBindingTarget(IReadOnlyCollection<Plu> candidates, IPartialPlu partial, [NotNullWhen(true)] out Plu? target)
    {
        if (partial.TryGetPluId(out var pluId))
        {
            target = candidates.FirstOrDefault(i => i.HasPluId(pluId));
        }
        else
        {
            target = matchByNameWhenPluCodeMissing
                ? candidates.FirstOrDefault(i => i.Name == partial.Name && i.StockName == partial.StockName)
                : null;
        }

        return target is not null;
    }

    protected override bool BindPartialToModel(IPartialPlu partial, Plu model)
    {
        var isChanged = base.BindPartialToModel(partial, model);

        if (partial.TryGetRetailPriceExcludingVat(vatRateProvider, currencyLabel, out var retailPrice)
            && (model.RetailPrice.Amount != retailPrice.Value.Amount || model.RetailPrice.CurrencyLabel != retailPrice.Value.CurrencyLabel))
        {
            model.RetailPrice = retailPrice.Value;
            isChanged = true;
        }

        // A new PLU without a code of its own takes the next free code of its stock.
        if (model.Code == 0)
        {
            model.Code = pluCodeProvider.GetUnassignedCodeForStock(model.StockName);
            isChanged = true;
        }

        // Stock PLUs get their stock fields, the other types lose them.
        isChanged |= model.FixupTypeBasedProperties();

        return isChanged;
    }

    protected override PluDelta CreateDelta(IPartialPlu partial, Plu? originalModel, Plu? newModel, bool isModelChanged)
    {
        Math.Quantity? stockQuantityDelta = null;
        if (partial is not null && newModel is not null && partial.TryGetStockQuantityDelta(out var amount) && amount.Value != 0)
        {
            stockQuantityDelta = new Math.Quantity(amount.Value, newModel.Unit);
        }

        return new PluDelta(originalModel!, newModel!, isModelChanged, stockQuantityDelta);
    }

    public bool TryGetPlu(PluId pluId, [NotNullWhen(true)] out Plu? plu)
    {
        plu = this.Select(i => i.NewInstance).FirstOrDefault(i => i is not null && i.HasPluId(pluId))
            ?? models.FirstOrDefault(i => i.HasPluId(pluId));
        return plu is not null;
    }

    /// <summary>
    /// The order the deltas are sent to the server in: deletions first, then creations and updates,
    /// each PLU after the PLUs its receipt uses.
    /// </summary>
    public IEnumerable<PluDelta> GetOrderedItems()
    {
        // The comparer finds a receipt's components only in the graphs of the PLUs added here; a PLU
        // given by several rows is added once.
        var graphs = new PluIdGraphs(this);
        graphs.AddRange(this.Where(i => i.State.IsCreateOrUpdate()).Select(i => i.NewInstance!).DistinctBy(p => PluId.Create(p)));
        return this.OrderBy(i => i, new PluDeltaSyncComparer(new PluReceiptDependencyComparer(graphs)));
    }
}
