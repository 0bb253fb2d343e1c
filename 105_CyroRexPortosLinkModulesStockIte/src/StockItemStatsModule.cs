using CyroRex.Portos.Link.Modules.StockItemStats.Configuration.Views;
using CyroRex.Portos.Link.Modules.StockItemStats.Controllers;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace CyroRex.Portos.Link.Modules.StockItemStats;

public class StockItemStatsModule : IModule
{
    public void OnInitialized(IContainerProvider containerProvider)
    {
        // Adds the settings view to the shared module settings region once the module is
        // initialised.
        containerProvider.Resolve<IRegionManager>()
                         .RegisterViewWithRegion("AppModuleSettingsRegion", typeof(StockItemStatsModuleSettingsView));

        // Resolved only for its side effects at start-up; the instance is not kept here.
        containerProvider.Resolve<StockItemStatsController>();
    }
}
