/*
 * Prism module for the sales export. RegisterTypes runs first and registers the controller, the
 * two export services and the navigable export view. OnInitialized then places the settings view
 * in the shared settings region and resolves the controller once so that it exists from startup.
 */
using CyroRex.Portos.Link.Modules.Sale.Configuration.Views;
using CyroRex.Portos.Link.Modules.Sale.Controllers;
using CyroRex.Portos.Link.Modules.Sale.Navigation;
using CyroRex.Portos.Link.Modules.Sale.Services.CSV;
using CyroRex.Portos.Link.Modules.Sale.Services.DBF;
using CyroRex.Portos.Link.Modules.Sale.ViewModels;
using CyroRex.Portos.Link.Modules.Sale.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace CyroRex.Portos.Link.Modules.Sale;

public class SaleModule : IModule
{
    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
        // The controller lives as long as the app: it keeps the dashboard item in step with the settings.
        containerRegistry.RegisterSingleton<SaleController>();
        // One instance of each export service is shared by everything that resolves it.
        containerRegistry.RegisterSingleton<ICsvExportService, CsvExportService>();
        containerRegistry.RegisterSingleton<IDbfExportService, DbfExportService>();
        containerRegistry.RegisterForNavigation<SaleExportView, SaleExportViewModel>(ViewNames.SaleExportView);
    }

    public void OnInitialized(IContainerProvider containerProvider)
    {
        IRegionManager regionManager = containerProvider.Resolve<IRegionManager>();

        _ = regionManager.RegisterViewWithRegion("AppModuleSettingsRegion", typeof(SaleModuleSettingsView));

        // The result is discarded; resolving creates the singleton now, since a singleton is
        // otherwise built only on its first request.
        _ = containerProvider.Resolve<SaleController>();
    }
}
