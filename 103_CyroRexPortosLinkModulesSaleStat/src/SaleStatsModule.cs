/*
 * Wires the sale statistics module into the Prism app. RegisterTypes puts its services, fiscal
 * selector and navigable view into the container. OnInitialized, which Prism calls after
 * registration, then places the settings view into the shared settings region and resolves the
 * controller.
 */
using CyroRex.Portos.Link.Modules.SaleStats.Configuration.Views;
using CyroRex.Portos.Link.Modules.SaleStats.Controllers;
using CyroRex.Portos.Link.Modules.SaleStats.Navigation;
using CyroRex.Portos.Link.Modules.SaleStats.Services;
using CyroRex.Portos.Link.Modules.SaleStats.ViewModels;
using CyroRex.Portos.Link.Modules.SaleStats.Views;
using CyroRex.Portos.Link.Modules.Shared.Controls;
using Prism.Ioc;
using Prism.Modularity;

namespace CyroRex.Portos.Link.Modules.SaleStats
{
    public class SaleStatsModule : IModule
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // The controller lives as long as the app: it keeps the dashboard item in step with the settings.
            containerRegistry.RegisterSingleton<SaleStatsController>();
            containerRegistry.RegisterSingleton<ISaleStatsFactory, SaleStatsFactory>();
            containerRegistry.RegisterSingleton<ISaleStatsExportService, SaleStatsExportService>();
            // Registered transiently, unlike the services above, so each resolve yields a new
            // selector and its selection is not shared between view models.
            containerRegistry.Register<IFiscalMultiSelector, FiscalMultiSelector>();
            containerRegistry.RegisterForNavigation<SaleStatsView, SaleStatsViewModel>(ViewNames.SaleStatsView);
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            // Register module settings view
            var regionManager = containerProvider.Resolve<Prism.Regions.IRegionManager>();
            regionManager.RegisterViewWithRegion("AppModuleSettingsRegion", typeof(SaleStatsModuleSettingsView));

            // Resolving here creates the singleton controller at startup; the result is discarded
            // because the container keeps the instance.
            containerProvider.Resolve<SaleStatsController>();
        }
    }
}
