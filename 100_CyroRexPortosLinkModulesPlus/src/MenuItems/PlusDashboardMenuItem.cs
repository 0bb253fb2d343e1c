using System;
using CyroRex.Portos.Link.Modules.Plus.Navigation;
using CyroRex.Portos.Link.Shared.DashboardMenu;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using Microsoft.Extensions.Logging;
using Prism.Regions;

namespace CyroRex.Portos.Link.Modules.Plus.MenuItems;

/// <summary>
/// Dashboard entry that opens the PLUs (stock) screen.
/// </summary>
internal sealed class PlusDashboardMenuItem : NavigationDashboardMenuItem
{
	public PlusDashboardMenuItem(
		IRegionManager regionManager,
		IInteractionService interactionService,
		ILoggerFactory loggerFactory)
		: base(regionManager, interactionService, loggerFactory)
	{
	}

	/// <summary>
	/// Shares the module title constant.
	/// </summary>
	public override string Title { get; } = Constants.ModuleTitle;

	public override string Description { get; } = "Exportuje, importuje alebo vymaže tovary, sklady a súvisiace údaje.";

	/// <summary>
	/// Navigates to the view registered under ViewNames.PlusExportView in RegisterTypes.
	/// </summary>
	public override Uri Uri { get; } = new Uri(ViewNames.PlusExportView, UriKind.Relative);
}
