/*
 * Read-only article category within a group, holding a label, a description and PLU entries, with
 * revenue, cost and emptiness queries.
 */
using CyroRex.Portos.Core.Models;
using System.Collections.Generic;

namespace CyroRex.Portos.Link.Modules.SaleStats.Models;

internal interface IReadOnlySaleStatsAnalyticalGroupArticleCategory :
    IProfitCalculable
{
    string Label { get; }
    string Description { get; }
    IReadOnlyList<IReadOnlySaleStatsPlu> Plus { get; }

    Price GetRevenueWithVat();

    bool IsEmpty();
}
