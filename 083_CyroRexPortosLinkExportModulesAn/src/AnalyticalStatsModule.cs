/*
 * Registers the module's parts in the Unity container when Prism initializes it, then adds the
 * module's menu entry. Settings, provider, view model and view are each registered as container
 * singletons. The menu item is resolved last because its constructor needs the settings
 * registration. The view is registered under the same name the menu item targets, so navigation
 * can find it.
 */
namespace CyroRex.Portos.Link.ExportModules.AnalyticalStats
{
    using System;

    using Microsoft.Practices.Unity;
    using Prism.Modularity;

    using CyroRex.Portos.Link.ExportModules.AnalyticalStats.Services;
    using CyroRex.Portos.Link.ExportModules.AnalyticalStats.ViewModels;
    using CyroRex.Portos.Link.ExportModules.AnalyticalStats.Views;
    using CyroRex.Portos.Link.Infrastructure.Services;

    public class AnalyticalStatsModule : IModule
    {
        private readonly IUnityContainer container;

        public AnalyticalStatsModule(IUnityContainer container)
        {
            this.container = container ?? throw new ArgumentNullException(nameof(container));
        }

        public void Initialize()
        {
            this.RegisterModuleSettings();
            this.RegisterServices();
            this.RegisterMVVM();
            this.RegisterMenuItem();
        }

        private void RegisterModuleSettings()
        {
            this.container.RegisterType<IAnalyticalStatsModuleSettings, AnalyticalStatsModuleSettings>(new ContainerControlledLifetimeManager());
        }

        private void RegisterServices()
        {
            this.container.RegisterType<IAnalyticalStatsProvider, AnalyticalStatsProvider>(new ContainerControlledLifetimeManager());
        }

        private void RegisterMVVM()
        {
            this.container.RegisterType<IAnalyticalStatsViewModel, AnalyticalStatsViewModel>(new ContainerControlledLifetimeManager());

            // The view is registered as object under the name "AnalyticalStatsViewModel", which
            // equals ViewNames.AnalyticalStatsViewModel, the menu item's navigation target.
            this.container.RegisterType(
                typeof(object),
                typeof(AnalyticalStatsView),
                nameof(AnalyticalStatsViewModel),
                new ContainerControlledLifetimeManager());
        }

        private void RegisterMenuItem()
        {
            // The concrete menu item has no registration of its own; Unity builds it here and
            // injects the settings singleton.
            var menuItem = this.container.Resolve<AnalyticalStatsMenuItem>();
            var menuManager = this.container.Resolve<IMenuManager>();
            menuManager.Add(menuItem);
        }
    }
}
