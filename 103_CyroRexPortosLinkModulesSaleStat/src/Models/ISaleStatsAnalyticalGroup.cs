/*
 * Writable analytical group that takes stock transfer PLUs together with the transfer's discount
 * rate; the two overloads accept the category either as an ArticleCategory or as separate label
 * and description strings.
 */
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.SaleStats.Models;

internal interface ISaleStatsAnalyticalGroup :
    IReadOnlySaleStatsAnalyticalGroup
{
    bool TryAddSourcePlu(
        StockTransferItemPlu sourcePlu,
        DiscountRate stockTransferDiscountRate,
        ArticleCategory articleCategory);

    bool TryAddSourcePlu(
        StockTransferItemPlu plu,
        DiscountRate stockTransferDiscountRate,
        string articleCategoryLabel,
        string articleCategoryDescription);
}
