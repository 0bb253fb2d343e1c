/*
 * Prism module that registers the dashboard services and view in the container, then adds the
 * dashboard entry to the main menu. RegisterTypes runs first and makes a single
 * DashboardMenuRegistry reachable under both of its interfaces. OnInitialized runs afterwards and
 * depends on those registrations being in place.
 */
using Prism.Ioc;
using Prism.Modularity;
using CyroRex.Portos.Link.Modules.Dashboard.AppMenuItems;
using CyroRex.Portos.Link.Modules.Dashboard.Controllers;
using CyroRex.Portos.Link.Modules.Dashboard.Navigation;
using CyroRex.Portos.Link.Modules.Dashboard.ViewModels;
using CyroRex.Portos.Link.Business.Services.DashboardMenu;
using CyroRex.Portos.Link.Modules.Dashboard.Services;
using CyroRex.Portos.Link.Modules.Dashboard.Views;
using CyroRex.PrismWpfApp.Abstractions.Services.AppMenu;

namespace CyroRex.Portos.Link.Modules.Dashboard;

public sealed class DashboardModule : IModule
{
	public DashboardModule()
	{
	}

	public void RegisterTypes(IContainerRegistry containerRegistry)
	{
		// One registry serves the view (IDashboardMenu) and the modules that add their tiles (IDashboardMenuRegistry).
		containerRegistry.RegisterSingleton<DashboardMenuRegistry>();
		// Both interface registrations resolve the concrete singleton instead of creating a new
		// object, so items added through IDashboardMenuRegistry show up in IDashboardMenu.Items.
		containerRegistry.RegisterSingleton<IDashboardMenu>(container => container.Resolve<DashboardMenuRegistry>());
		containerRegistry.RegisterSingleton<IDashboardMenuRegistry>(container => container.Resolve<DashboardMenuRegistry>());
		containerRegistry.RegisterSingleton<DashboardController>();
		// Ties the view to its view model under ViewNames.DashboardView, the name that
		// DashboardAppMenuItem navigates to.
		containerRegistry.RegisterForNavigation<DashboardView, DashboardViewModel>(ViewNames.DashboardView);
	}

	public void OnInitialized(IContainerProvider containerProvider)
	{
		containerProvider.Resolve<IAppMenuRegistry>().AddItem<DashboardAppMenuItem>();
		// Resolving the controller here creates its singleton instance when the module
		// initializes, not on first use.
		containerProvider.Resolve<DashboardController>();
	}
}
