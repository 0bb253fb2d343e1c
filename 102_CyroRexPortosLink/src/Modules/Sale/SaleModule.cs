using CyroRex.Portos.Link.Modules.Sale.Configuration.Views;
using CyroRex.Portos.Link.Modules.Sale.Controllers;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace CyroRex.Portos.Link.Modules.Sale;

public class SaleModule : IModule
{
    /// <summary>
    /// The controller is resolved here only so that it gets created when the module starts, since
    /// the result is discarded.
    /// </summary>
    public void OnInitialized(IContainerProvider containerProvider)
    {
        IRegionManager regionManager = containerProvider.Resolve<IRegionManager>();

        // Adds the settings view to the host's shared module settings region.
        _ = regionManager.RegisterViewWithRegion("AppModuleSettingsRegion", typeof(SaleModuleSettingsView));

        _ = containerProvider.Resolve<SaleController>();
    }
}
