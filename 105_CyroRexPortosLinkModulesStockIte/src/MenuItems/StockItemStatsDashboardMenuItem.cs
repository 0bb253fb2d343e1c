/*
 * Dashboard menu entry for the module, which navigates through its base class to the stats view.
 * The title and description repeat the module constants as literals. The relative Uri uses the
 * same text as ViewNames.StockItemStatsView, so the two must be changed together.
 */
using System;
using CyroRex.Portos.Link.Shared.DashboardMenu;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using Prism.Regions;
using Microsoft.Extensions.Logging;

namespace CyroRex.Portos.Link.Modules.StockItemStats.MenuItems;

internal class StockItemStatsDashboardMenuItem : NavigationDashboardMenuItem
{
	public override string Title { get; } = "Pohyby na skladovej karte";

	public override string Description { get; } = "Vyhotoví rozpis pohybov na skladovej karte naprieč dokladmi, skladovými pohybmi a inventúrami.";

	public override Uri Uri { get; } = new Uri("StockItemStatsView", UriKind.Relative);

	public StockItemStatsDashboardMenuItem(IRegionManager regionManager, IInteractionService interactionService, ILoggerFactory loggerFactory)
		: base(regionManager, interactionService, loggerFactory)
	{
	}
}
