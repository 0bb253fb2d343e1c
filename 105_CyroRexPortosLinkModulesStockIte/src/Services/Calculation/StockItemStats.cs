/*
 * Holds the options a stats run was made with, and the list of stats items that the factory
 * appends to, one per stock transfer in creation order.
 */
using System;
using System.Collections.Generic;
using CyroRex.Portos.Link.Modules.StockItemStats.Models;

namespace CyroRex.Portos.Link.Modules.StockItemStats.Services.Calculation;

internal sealed class StockItemStats : IStockItemStats
{
    public StockItemStats(IStockItemStatsOptions options)
    {
        this.Options = options ?? throw new ArgumentNullException(nameof(options));
        this.Items = new List<IStockItemStatsItem>();
    }

    public IStockItemStatsOptions Options
    {
        get;
    }

    /// <summary>
    /// The interface exposes the same list read-only, while the factory adds to it through Add,
    /// which rejects null.
    /// </summary>
    IReadOnlyList<IStockItemStatsItem> IStockItemStats.Items => this.Items;
    public List<IStockItemStatsItem> Items
    {
        get;
    }

    internal void Add(StockItemStatsItem statsItem)
    {
        if (statsItem is null)
        {
            throw new ArgumentNullException(nameof(statsItem));
        }

        this.Items.Add(statsItem);
    }
}
