/*
 * Menu entry for the stock card movement export, with fixed title, description and target view
 * name; its sort position and active flag come from module settings.
 */
using CyroRex.Portos.Link.ExportModules.StockItemStats.Configuration;
using CyroRex.Portos.Link.Infrastructure.Models;

namespace CyroRex.Portos.Link.ExportModules.StockItemStats
{
	internal sealed class StockItemStatsExportMenuItem : IMenuItem
	{
		public string Title { get; } = "Pohyby na skladovej karte";

		public string Description { get; } = "Vyhotoví rozpis pohybov na skladovej karte naprieč dokladmi, skladovými pohybmi a inventúrami.";

		public string TargetViewName { get; } = "StockItemStatsExportView";

		public StockItemStatsExportMenuItem(IStockItemStatsExportModuleSettings settings)
		{
			if (settings == null)
			{
				throw new System.ArgumentNullException(nameof(settings));
			}

			// Both values are read once here, so a later change to the settings object does not
			// reach this menu item.
			SortHint = settings.SortHint;
			IsActive = settings.IsActive;
		}

		public int SortHint { get; }
		public bool IsActive { get; }
	}
}
