/*
 * Read-only per-PLU totals: identity, type, name, summed quantity, and revenue with and without
 * VAT, plus the receipt items behind them and the inherited revenue and cost getters.
 */
using CyroRex.Math;
using CyroRex.Portos.Core.Models;
using System.Collections.Generic;

namespace CyroRex.Portos.Link.Modules.SaleStats.Models;

internal interface IReadOnlySaleStatsPlu :
    IProfitCalculable
{
    PluId PluId { get; }
    PluType PluType { get; }
    string Name { get; }
    Quantity TotalQuantity { get; }
    Price TotalRevenueWithVat { get; }
    Price TotalRevenueWithoutVat { get; }
    IReadOnlyList<IReadOnlySaleStatsPluReceiptItem> ReceiptItems { get; }
}
