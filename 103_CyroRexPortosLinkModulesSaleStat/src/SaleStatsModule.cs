using CyroRex.Portos.Link.Modules.SaleStats.Configuration.Views;
using CyroRex.Portos.Link.Modules.SaleStats.Controllers;
using Prism.Ioc;
using Prism.Modularity;

namespace CyroRex.Portos.Link.Modules.SaleStats
{
    public class SaleStatsModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // Register module settings view
            var regionManager = containerProvider.Resolve<Prism.Regions.IRegionManager>();
            // Adds the settings view to the shared settings region, so it shows up beside other
            // modules' settings.
            regionManager.RegisterViewWithRegion("AppModuleSettingsRegion", typeof(SaleStatsModuleSettingsView));

            // The resolved controller is discarded; resolving it here only makes the container
            // build it during module start-up.
            containerProvider.Resolve<SaleStatsController>();
        }
    }
}
