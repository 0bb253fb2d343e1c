/*
 * Wires the stock item stats module into Prism. RegisterTypes runs first and registers the export
 * and calculation services, the controller and the stats view for navigation. OnInitialized then
 * places the settings view in the module settings region and resolves the controller, so it is
 * created at startup rather than on first request.
 */
using CyroRex.Portos.Link.Modules.StockItemStats.Configuration.Views;
using CyroRex.Portos.Link.Modules.StockItemStats.Controllers;
using CyroRex.Portos.Link.Modules.StockItemStats.Navigation;
using CyroRex.Portos.Link.Modules.StockItemStats.Services.Calculation;
using CyroRex.Portos.Link.Modules.StockItemStats.Services.Export;
using CyroRex.Portos.Link.Modules.StockItemStats.ViewModels;
using CyroRex.Portos.Link.Modules.StockItemStats.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace CyroRex.Portos.Link.Modules.StockItemStats;

public class StockItemStatsModule : IModule
{
    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
        // The controller lives as long as the app: it keeps the dashboard item in step with the settings.
        containerRegistry.RegisterSingleton<StockItemStatsController>();
        // Singletons mean one factory and one export service are shared by every view model
        // instance.
        containerRegistry.RegisterSingleton<IStockItemStatsFactory, StockItemStatsFactory>();
        containerRegistry.RegisterSingleton<IStockItemStatsExportService, StockItemStatsExportService>();
        // Pairs the view with its view model under the name used by navigation requests.
        containerRegistry.RegisterForNavigation<StockItemStatsView, StockItemStatsViewModel>(ViewNames.StockItemStatsView);
    }

    public void OnInitialized(IContainerProvider containerProvider)
    {
        // The region name must match the settings region exactly, or the settings view is never
        // shown.
        containerProvider.Resolve<IRegionManager>()
                         .RegisterViewWithRegion("AppModuleSettingsRegion", typeof(StockItemStatsModuleSettingsView));

        // The resolved instance is discarded here; the container keeps the singleton alive.
        containerProvider.Resolve<StockItemStatsController>();
    }
}
