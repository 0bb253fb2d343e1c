// Stand-in for the unserved packages Prism 6 Prism.Wpf and Prism.Unity: the bootstrapper that builds the container
// (the Unity 4 names over the served Unity 5.11), the service locator, the regions, the shell and the modules.
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Prism.Events;
using Prism.Logging;
using Prism.Modularity;
using Prism.Mvvm;
using Prism.Regions;

namespace Prism
{
    public abstract class Bootstrapper
    {
        protected ILoggerFacade Logger { get; set; }

        protected IModuleCatalog ModuleCatalog { get; set; }

        protected DependencyObject Shell { get; set; }

        public void Run() => Run(true);

        public abstract void Run(bool runWithDefaultConfiguration);

        protected virtual ILoggerFacade CreateLogger() => new DebugLogger();

        protected virtual IModuleCatalog CreateModuleCatalog() => new ModuleCatalog();

        protected virtual void ConfigureModuleCatalog()
        {
        }

        protected abstract void ConfigureServiceLocator();

        protected virtual void ConfigureViewModelLocator()
        {
            ViewModelLocationProvider.SetDefaultViewModelFactory(type => ServiceLocator.Current.GetInstance(type));
        }

        protected virtual RegionAdapterMappings ConfigureRegionAdapterMappings()
        {
            var regionAdapterMappings = ServiceLocator.Current.GetInstance<RegionAdapterMappings>();
            // Only ContentControl and ItemsControl get adapters in this stub. Prism also maps
            // Selector to an adapter of its own.
            regionAdapterMappings.RegisterMapping<ContentControl, ContentControlRegionAdapter>();
            regionAdapterMappings.RegisterMapping<ItemsControl, ItemsControlRegionAdapter>();
            return regionAdapterMappings;
        }

        protected virtual IRegionBehaviorFactory ConfigureDefaultRegionBehaviors()
        {
            var defaultRegionBehaviorTypesDictionary = ServiceLocator.Current.GetInstance<IRegionBehaviorFactory>();
            // This stub adds two default region behaviors. Prism adds several more, among them the
            // ones that sync the region context and clear child views.
            defaultRegionBehaviorTypesDictionary.AddIfMissing(AutoPopulateRegionBehavior.BehaviorKey, typeof(AutoPopulateRegionBehavior));
            defaultRegionBehaviorTypesDictionary.AddIfMissing(RegionActiveAwareBehavior.BehaviorKey, typeof(RegionActiveAwareBehavior));
            return defaultRegionBehaviorTypesDictionary;
        }

        protected abstract DependencyObject CreateShell();

        protected virtual void InitializeShell()
        {
        }

        protected virtual void InitializeModules()
        {
            ServiceLocator.Current.GetInstance<IModuleManager>().Run();
        }

        private sealed class DebugLogger : ILoggerFacade
        {
            public void Log(string message, Category category, Priority priority)
                => System.Diagnostics.Debug.WriteLine($"{category.ToString().ToUpperInvariant()}: {message}. Priority: {priority}. Timestamp:{DateTime.Now:u}.");
        }
    }
}

namespace Prism.Unity
{
    public abstract class UnityBootstrapper : Bootstrapper
    {
        private bool useDefaultConfiguration = true;

        public IUnityContainer Container { get; protected set; }

        public override void Run(bool runWithDefaultConfiguration)
        {
            useDefaultConfiguration = runWithDefaultConfiguration;

            Logger = CreateLogger() ?? throw new InvalidOperationException("The ILoggerFacade is required and cannot be null.");
            ModuleCatalog = CreateModuleCatalog() ?? throw new InvalidOperationException("The IModuleCatalog is required and cannot be null in order to initialize the modules.");
            ConfigureModuleCatalog();

            Container = CreateContainer() ?? throw new InvalidOperationException("The IUnityContainer is required and cannot be null.");
            ConfigureContainer();
            ConfigureServiceLocator();
            ConfigureViewModelLocator();
            ConfigureRegionAdapterMappings();
            ConfigureDefaultRegionBehaviors();

            Shell = CreateShell();
            if (Shell != null)
            {
                RegionManager.SetRegionManager(Shell, Container.Resolve<IRegionManager>());
                RegionManager.UpdateRegions();
                InitializeShell();
            }

            if (Container.IsRegistered<IModuleManager>())
                InitializeModules();
        }

        protected virtual IUnityContainer CreateContainer() => new UnityContainer();

        protected override void ConfigureServiceLocator()
        {
            var serviceLocator = new UnityServiceLocator(Container);
            ServiceLocator.SetLocatorProvider(() => serviceLocator);
        }

        protected override void ConfigureViewModelLocator()
        {
            ViewModelLocationProvider.SetDefaultViewModelFactory(type => Container.Resolve(type));
        }

        /// <summary>Registers the logger, the catalog and, with the default configuration, the Prism services as singletons.</summary>
        protected virtual void ConfigureContainer()
        {
            Container.RegisterInstance(Logger);
            Container.RegisterInstance(ModuleCatalog);
            if (!useDefaultConfiguration)
                return;
            // These registrations overwrite any made earlier for the same types. Prism registers
            // each only if it is missing, so a registration made before this runs is kept there.
            Container.RegisterType<IModuleInitializer, ModuleInitializer>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IModuleManager, ModuleManager>(new ContainerControlledLifetimeManager());
            Container.RegisterType<RegionAdapterMappings, RegionAdapterMappings>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IRegionManager, RegionManager>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IRegionViewRegistry, RegionViewRegistry>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IRegionBehaviorFactory, RegionBehaviorFactory>(new ContainerControlledLifetimeManager());
        }
    }
}
