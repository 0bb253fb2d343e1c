/*
 * Sets up the product export module in the Unity container when Prism calls Initialize, then adds
 * its menu entry. The order of calls matters: settings are registered first, because service
 * registration resolves them and the menu item's constructor needs them. Every type registered
 * here uses ContainerControlledLifetimeManager, so each resolves to one shared instance.
 */
using CyroRex.Portos.Link.ExportModules.Plus.Configuration;
using CyroRex.Portos.Link.ExportModules.Plus.Csv.Configuration;
using CyroRex.Portos.Link.ExportModules.Plus.Csv.Services;
using CyroRex.Portos.Link.ExportModules.Plus.ViewModels;
using CyroRex.Portos.Link.ExportModules.Plus.Views;
using CyroRex.Portos.Link.ExportModules.Plus.Xls.Factories;
using CyroRex.Portos.Link.ExportModules.Plus.Xls.Services;
using CyroRex.Portos.Link.Infrastructure.Services;
using Microsoft.Practices.Unity;
using Prism.Modularity;
using System;

namespace CyroRex.Portos.Link.ExportModules.Plus
{
    public class PlusExportModule : IModule
    {
        private readonly IUnityContainer container;

        public PlusExportModule(IUnityContainer container)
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
            container.RegisterType<IPluModuleSettings, PluModuleSettings>(new ContainerControlledLifetimeManager());
        }

        private void RegisterServices()
        {
            container.RegisterType<IStockContextRepositoryFactory, StockContextRepositoryFactory>(new ContainerControlledLifetimeManager());
            container.RegisterType<IStockContextService, StockContextService>(new ContainerControlledLifetimeManager());
        
            // This resolve creates the settings singleton. Registering that same object as
            // ICsvImportSettings means the CSV import service and the menu item read one shared
            // settings instance.
            var moduleSettings = container.Resolve<IPluModuleSettings>();
        
            container.RegisterInstance<ICsvImportSettings>(moduleSettings);
            container.RegisterType<ICsvImportService, CsvImportService>(new ContainerControlledLifetimeManager());
        }

        private void RegisterMVVM()
        {
            container.RegisterType<IPluExportViewModel, PluExportViewModel>(new ContainerControlledLifetimeManager());
            // The view is registered as object under the name "PluExportView", matching the menu
            // item's TargetViewName. Navigating by that name therefore resolves it, and the same
            // view instance is reused each time.
            container.RegisterType<object, PluExportView>(nameof(PluExportView), new ContainerControlledLifetimeManager());
        }

        private void RegisterMenuItem()
        {
            var menuManager = container.Resolve<IMenuManager>();
            // The concrete class is not registered, so Unity builds it directly and injects the
            // singleton settings registered above.
            var pluMenuItem = container.Resolve<PluExportMenuItem>();

            menuManager.Add(pluMenuItem);
        }
    }
}
