/*
 * Pending changes held as one delta collection for each of the six entity kinds.
 */
namespace CyroRex.Portos.Link.Modules.Plus.Models;

internal interface IStockDeltaContext
{
    ArticleCategoryDeltaCollection ArticleCategories { get; }

    CompanyDeltaCollection Companies { get; }

    OrderEndpointDeltaCollection OrderEndpoints { get; }

    PluDeltaCollection Plus { get; }

    StockDeltaCollection Stocks { get; }

    VatDeltaCollection Vats { get; }

    /// <summary>
    /// Takes a flag mask that chooses which entity kinds to mark for deletion.
    /// </summary>
    void MarkAllForDelete(StockContextMaskOptions options);

    /// <summary>
    /// The mask defaults to All, which is -1, so every flag bit is set.
    /// </summary>
    bool ContainsPendingItem(StockContextMaskOptions options = StockContextMaskOptions.All);

    bool IsEmpty();
}
