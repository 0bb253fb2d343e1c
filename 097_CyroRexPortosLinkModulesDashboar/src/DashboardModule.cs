using CyroRex.PrismWpfExtensions.Regions.RegionAdapters.RegistryItems;
using Prism.Ioc;
using Prism.Modularity;
using CyroRex.Portos.Link.Modules.Dashboard.AppMenuItems;
using CyroRex.Portos.Link.Modules.Dashboard.Controllers;
using CyroRex.Portos.Link.Modules.Dashboard.Services;
using CyroRex.Portos.Link.Modules.Dashboard.Views;
using CyroRex.PrismWpfApp.Abstractions.Services.AppMenu;

namespace CyroRex.Portos.Link.Modules.Dashboard;

public sealed class DashboardModule : IModule
{
	public DashboardModule()
	{
	}

	public void OnInitialized(IContainerProvider containerProvider)
	{
		IContainerProvider container = containerProvider;
		// Adds the "home" entry to the application menu, resolved from the container so its auth
		// and region dependencies are injected.
		container.Resolve<IAppMenuRegistry>().AddItem<DashboardAppMenuItem>();
		// Resolved only to create the controller; the returned instance is not kept here.
		containerProvider.Resolve<DashboardController>();
	}
}
