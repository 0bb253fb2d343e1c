/*
 * Builds the PluId key, code plus stock name, from the PLU chosen in the stats options.
 */
using CyroRex.mPOS.Core.Models;

namespace CyroRex.Portos.Link.ExportModules.StockItemStats.Services.Calculation
{
	internal static class IStockItemStatsOptionsExtensions
	{
		public static PluId GetPluId(this IStockItemStatsOptions self)
		{
			return new PluId(self.Plu.Code, self.Plu.StockName);
		}
	}
}
