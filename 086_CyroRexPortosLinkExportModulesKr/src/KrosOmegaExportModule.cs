/*
 * Prism module that registers the KrosOmega export services in the Unity container and adds a menu
 * entry for them. Initialize registers the settings, the service adapter, the view model and the
 * view, each as a single shared instance per container. Only after that does it resolve the menu
 * manager and a menu item.
 */
using System;
using CyroRex.Portos.Link.ExportModules.KrosOmega.Configuration;
using CyroRex.Portos.Link.ExportModules.KrosOmega.Services;
using CyroRex.Portos.Link.ExportModules.KrosOmega.ViewModels;
using CyroRex.Portos.Link.ExportModules.KrosOmega.Views;
using CyroRex.Portos.Link.Infrastructure.Models;
using CyroRex.Portos.Link.Infrastructure.Services;
using Prism.Modularity;
using Microsoft.Practices.Unity;

namespace CyroRex.Portos.Link.ExportModules.KrosOmega
{
    public class KrosOmegaExportModule : IModule
    {
        /// <summary>
        /// Container supplied by Prism. Every registration and resolution in this module goes
        /// through it.
        /// </summary>
        private readonly IUnityContainer container;


        public KrosOmegaExportModule(IUnityContainer container)
        {
            this.container = container ?? throw new ArgumentNullException(nameof(container));
        }


        /// <summary>
        /// The order matters. The menu item's constructor needs IKrosOmegaModuleSettings, so the
        /// settings must be registered before RegisterMenuItem resolves the item.
        /// </summary>
        public void Initialize()
        {
            RegisterModuleSettings();
            RegisterServices();
            RegisterMVVM();
            RegisterMenuItem();
        }

        private void RegisterModuleSettings()
        {
            container.RegisterType<IKrosOmegaModuleSettings, KrosOmegaModuleSettings>(
                new ContainerControlledLifetimeManager());
        }

        private void RegisterServices()
        {
            container.RegisterType<IKrosOmegaServiceAdapter, KrosOmegaServiceAdapter>(
                new ContainerControlledLifetimeManager());
        }

        private void RegisterMVVM()
        {
            container.RegisterType<IKrosOmegaExportViewModel, KrosOmegaExportViewModel>(
                new ContainerControlledLifetimeManager());
            // Registered as object under the name "KrosOmegaExportView", which matches the menu
            // item's TargetViewName. The view is built with the singleton view model injected.
            container.RegisterType<object, KrosOmegaExportView>(nameof(KrosOmegaExportView),
                new ContainerControlledLifetimeManager());
        }

        private void RegisterMenuItem()
        {
            var menuManager = this.container.Resolve<IMenuManager>();
            // The concrete type is resolved without its own registration. Unity builds it and
            // passes in the registered settings singleton.
            var menuItem = this.container.Resolve<KrosOmegaExportMenuItem>();
            menuManager.Add(menuItem);
        }
    }
}
