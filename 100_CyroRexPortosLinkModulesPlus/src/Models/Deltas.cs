using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Business.Models.Synchronization;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.Modules.Plus.Models;

/// <summary>
/// One article category change of a sync.
/// </summary>
internal sealed class ArticleCategoryDelta : Delta<ArticleCategory>
{
    /// <summary>
    /// Deletion goes by label, not by id. An unchanged delta calls nothing; an unknown state
    /// throws.
    /// </summary>
    public ArticleCategoryDelta(ArticleCategory? originalInstance, ArticleCategory? newInstance, bool isModelChanged)
        : base(originalInstance, newInstance, isModelChanged) { }

    public Task ApplyAsync(IArticleCategoryManager manager, CancellationToken cancellationToken) => State switch
    {
        DeltaState.None => Task.CompletedTask,
        DeltaState.Creation or DeltaState.Update => manager.CreateOrUpdateAsync(NewInstance!, cancellationToken),
        DeltaState.Deletion => manager.DeleteByLabelAsync(OriginalInstance!.Label, cancellationToken),
        _ => throw new InvalidOperationException("Unknown delta state"),
    };
}

/// <summary>
/// One business partner change of a sync.
/// </summary>
internal sealed class CompanyDelta : Delta<Company>
{
    public CompanyDelta(Company? originalInstance, Company? newInstance, bool isModelChanged)
        : base(originalInstance, newInstance, isModelChanged) { }

    /// <summary>
    /// Deletion goes by the original's id. Creation and update both send the new instance.
    /// </summary>
    public Task ApplyAsync(ICompanyManager manager, CancellationToken cancellationToken) => State switch
    {
        DeltaState.None => Task.CompletedTask,
        DeltaState.Creation or DeltaState.Update => manager.CreateOrUpdateAsync(NewInstance!, cancellationToken),
        DeltaState.Deletion => manager.DeleteAsync(OriginalInstance!.Id, cancellationToken),
        _ => throw new InvalidOperationException("Unknown delta state"),
    };
}

/// <summary>
/// One order endpoint (printer) change of a sync.
/// </summary>
internal sealed class OrderEndpointDelta : Delta<OrderEndpoint>
{
    public OrderEndpointDelta(OrderEndpoint? originalInstance, OrderEndpoint? newInstance, bool isModelChanged)
        : base(originalInstance, newInstance, isModelChanged) { }

    /// <summary>
    /// Unlike the other deltas, creation and update call different manager methods. Deletion goes
    /// by the original's name.
    /// </summary>
    public Task ApplyAsync(IOrderEndpointManager manager, CancellationToken cancellationToken) => State switch
    {
        DeltaState.None => Task.CompletedTask,
        DeltaState.Creation => manager.CreateAsync(NewInstance!, cancellationToken),
        DeltaState.Update => manager.UpdateOrCreateAsync(NewInstance!, cancellationToken),
        DeltaState.Deletion => manager.DeleteByNameAsync(OriginalInstance!.Name, cancellationToken),
        _ => throw new InvalidOperationException("Unknown delta state"),
    };
}

/// <summary>
/// One stock change of a sync.
/// </summary>
internal sealed class StockDelta : Delta<Stock>
{
    public StockDelta(Stock? originalInstance, Stock? newInstance, bool isModelChanged)
        : base(originalInstance, newInstance, isModelChanged) { }

    /// <summary>
    /// Deletion goes by the original's name, so a renamed stock is matched by its old name only in
    /// the original instance.
    /// </summary>
    public Task ApplyAsync(IStockManager manager, CancellationToken cancellationToken) => State switch
    {
        DeltaState.None => Task.CompletedTask,
        DeltaState.Creation or DeltaState.Update => manager.CreateOrUpdateAsync(NewInstance!, cancellationToken),
        DeltaState.Deletion => manager.DeleteByNameAsync(OriginalInstance!.Name, cancellationToken),
        _ => throw new InvalidOperationException("Unknown delta state"),
    };
}

/// <summary>
/// One VAT category change of a sync.
/// </summary>
internal sealed class VatDelta : Delta<VatModel>
{
    public VatDelta(VatModel? originalInstance, VatModel? newInstance, bool isModelChanged)
        : base(originalInstance, newInstance, isModelChanged) { }

    /// <summary>
    /// The model is converted with ToVat before sending. Deletion goes by category.
    /// </summary>
    public Task ApplyAsync(IVatManager manager, CancellationToken cancellationToken) => State switch
    {
        DeltaState.None => Task.CompletedTask,
        DeltaState.Creation or DeltaState.Update => manager.CreateOrUpdateAsync(NewInstance!.ToVat(), cancellationToken),
        DeltaState.Deletion => manager.DeleteByCategoryAsync(OriginalInstance!.Category, cancellationToken),
        _ => throw new InvalidOperationException("Unknown delta state"),
    };
}
