/*
 * Read-only analytical group with a name, its article categories, revenue with and without VAT,
 * cost, and an emptiness check.
 */
using CyroRex.Portos.Core.Models;
using System.Collections.Generic;

namespace CyroRex.Portos.Link.Modules.SaleStats.Models;

internal interface IReadOnlySaleStatsAnalyticalGroup :
    IProfitCalculable
{
    string Name { get; }
    IReadOnlyCollection<IReadOnlySaleStatsAnalyticalGroupArticleCategory> ArticleCategories { get; }

    bool IsEmpty();
    Price GetRevenueWithVat();
}
