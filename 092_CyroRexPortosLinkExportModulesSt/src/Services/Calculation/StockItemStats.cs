/*
 * Holds the options a stats run was made with and the rows it produced. Rows are appended through
 * the internal Add, which rejects null.
 */
using CyroRex.Portos.Link.ExportModules.StockItemStats.Models;
using System;
using System.Collections.Generic;

namespace CyroRex.Portos.Link.ExportModules.StockItemStats.Services.Calculation
{
	internal sealed class StockItemStats : IStockItemStats
	{
		public StockItemStats(IStockItemStatsOptions options)
		{
			Options = options ?? throw new ArgumentNullException(nameof(options));
			Items = new List<IStockItemStatsItem>();
		}

		public IStockItemStatsOptions Options { get; }

		public List<IStockItemStatsItem> Items { get; }
		/// <summary>
		/// Callers using the interface get the same list typed as read-only, while the concrete
		/// class keeps the mutable List for building.
		/// </summary>
		IReadOnlyList<IStockItemStatsItem> IStockItemStats.Items => Items;

		internal void Add(StockItemStatsItem statsItem)
		{
			if (statsItem is null)
				throw new ArgumentNullException(nameof(statsItem));

			Items.Add(statsItem);
		}
	}
}
