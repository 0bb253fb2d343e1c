/*
 * Registers the sale export feature with a Unity container when Prism initializes the module.
 * Settings, view model and view are registered as container-held singletons, and then a menu item
 * is resolved and added to the menu manager. Settings must be registered before the menu item is
 * resolved, because the item's constructor needs them. The view is registered under the same name
 * that the menu item uses as its navigation target.
 */
using Microsoft.Practices.Unity;
using CyroRex.Portos.Link.ExportModules.Sale.Configuration;
using CyroRex.Portos.Link.ExportModules.Sale.ViewModels;
using CyroRex.Portos.Link.ExportModules.Sale.Views;
using CyroRex.Portos.Link.Infrastructure.Models;
using CyroRex.Portos.Link.Infrastructure.Services;
using Prism.Modularity;
using System;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Portos.Link.ExportModules.Sale
{
    /// <summary>
    /// Menu entry that copies its sort position and active flag from the module settings once, in
    /// the constructor.
    /// </summary>
    internal sealed class SaleExportMenuItem : IMenuItem
    {
        public SaleExportMenuItem(ISaleExportModuleSettings settings)
        {
            if (settings is null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            SortHint = settings.SortHint;
            IsActive = settings.IsActive;
        }

        public string Title { get; } = "Export predaja";

        public string Description { get; } = "Exportuje doklady alebo tovar vo zvolenom formáte.";

        /// <summary>
        /// Matches the name used when the view is registered in RegisterMVVM, so this target
        /// resolves to that view.
        /// </summary>
        public string TargetViewName { get; } = nameof(SaleExportView);

        public int SortHint { get; }
        
        public bool IsActive { get; }
    }

    public class SaleExportModule : IModule
    {
        private readonly IUnityContainer container;

        public SaleExportModule(IUnityContainer container)
        {
            this.container = container ?? throw new ArgumentNullException(nameof(container));
        }

        public void Initialize()
        {
            // Order matters: RegisterMenuItem resolves a type that depends on the settings
            // registered first.
            RegisterModuleSettings();
            RegisterMVVM();
            RegisterMenuItem();
        }

        private void RegisterModuleSettings()
        {
            container.RegisterType<ISaleExportModuleSettings, SaleExportModuleSettings>(new ContainerControlledLifetimeManager());
        }

        private void RegisterMVVM()
        {
            container.RegisterType<ISaleExportViewModel, SaleExportViewModel>(new ContainerControlledLifetimeManager());
            // The view is registered as object under a string name, so anything that resolves by
            // that name receives the single shared instance.
            container.RegisterType<object, SaleExportView>(nameof(SaleExportView), new ContainerControlledLifetimeManager());
        }

        private void RegisterMenuItem()
        {
            // SaleExportMenuItem is not registered, so Unity builds the concrete type and injects
            // the settings singleton into its constructor.
            var item = container.Resolve<SaleExportMenuItem>();
            var menuManager = container.Resolve<IMenuManager>();
            menuManager.Add(item);
        }
    }
}
