/*
 * Prism module that wires the sale stats export into the Unity container when Initialize runs. It
 * registers settings, the stats factory, the export service, the view model and the view as
 * container-wide singletons, then resolves the menu item and hands it to the menu manager. The
 * order matters, because building the menu item resolves the settings, so RegisterMenuItem must
 * run after RegisterModuleSettings.
 */
using Microsoft.Practices.Unity;
using CyroRex.Portos.Link.ExportModules.SaleStats.Configuration;
using CyroRex.Portos.Link.ExportModules.SaleStats.Services;
using CyroRex.Portos.Link.ExportModules.SaleStats.Services.Export;
using CyroRex.Portos.Link.ExportModules.SaleStats.ViewModels;
using CyroRex.Portos.Link.ExportModules.SaleStats.Views;
using CyroRex.Portos.Link.Infrastructure.Services;
using Prism.Modularity;

namespace CyroRex.Portos.Link.ExportModules.SaleStats;

public class SaleStatsExportModule : IModule
{
    private readonly IUnityContainer container;

    public SaleStatsExportModule(IUnityContainer container)
    {
        this.container = container ?? throw new ArgumentNullException(nameof(container));
    }

    public void Initialize()
    {
        RegisterModuleSettings();
        RegisterServices();
        RegisterMVVM();
        RegisterMenuItem();
    }

    private void RegisterModuleSettings()
    {
        container.RegisterType<ISaleStatsExportModuleSettings, SaleStatsExportModuleSettings>(new ContainerControlledLifetimeManager());
    }

    private void RegisterServices()
    {
        container.RegisterType<ISaleStatsFactory, SaleStatsFactory>(new ContainerControlledLifetimeManager());
        container.RegisterType<ISaleStatsExportService, SaleStatsExportService>(new ContainerControlledLifetimeManager());
    }

    /// <summary>
    /// The view is registered as object under the name SaleStatsExportView, which matches the menu
    /// item's TargetViewName, so Prism navigation by that name can resolve it; as singletons, the
    /// same view and view model are reused on every visit.
    /// </summary>
    private void RegisterMVVM()
    {
        // register view models
        container.RegisterType<ISaleStatsExportViewModel, SaleStatsExportViewModel>(new ContainerControlledLifetimeManager());

        // register views
        container.RegisterType<object, SaleStatsExportView>(nameof(SaleStatsExportView), new ContainerControlledLifetimeManager());
    }

    private void RegisterMenuItem()
    {
        // The menu item class is concrete and not registered, so Unity builds it here and injects
        // the singleton settings.
        var item = container.Resolve<SaleStatsExportMenuItem>();
        var menuManager = container.Resolve<IMenuManager>();
        menuManager.Add(item);
    }
}
