/*
 * Defines the dashboard entry for the sale export by overriding the title, description and the
 * relative Uri SaleExportView of NavigationDashboardMenuItem; the constructor only passes its
 * services to that base.
 */
namespace CyroRex.Portos.Link.Modules.Sale.MenuItems
{
	using System;
	using Microsoft.Extensions.Logging;
	using Prism.Regions;
	using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
	using CyroRex.Portos.Link.Shared.DashboardMenu;

	internal class SaleDashboardMenuItem : NavigationDashboardMenuItem
	{

		public override string Title { get; } = "Export predaja";

		public override string Description { get; } = "Exportuje doklady alebo tovar vo zvolenom formáte.";

		public override Uri Uri { get; } = new Uri("SaleExportView", UriKind.Relative);

		public SaleDashboardMenuItem(
			IRegionManager regionManager,
			IInteractionService interactionService,
			ILoggerFactory loggerFactory)
			: base(regionManager, interactionService, loggerFactory)
		{
		}
	}
}
