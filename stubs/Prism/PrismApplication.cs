// Stand-in for the unserved packages Prism.Wpf and Prism.Unity: the application base that builds the container
// (the served Unity container), the regions, the shell and the modules.
using System;
using System.Windows;
using System.Windows.Controls;
using Prism.Common;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using Prism.Services.Dialogs;

namespace Prism
{
    public abstract class PrismApplicationBase : Application
    {
        private IContainerExtension containerExtension;
        private IModuleCatalog moduleCatalog;

        public IContainerProvider Container => containerExtension;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            InitializeInternal();
        }

        private void InitializeInternal()
        {
            ConfigureViewModelLocator();
            Initialize();
            OnInitialized();
        }

        /// <summary>View models are made through the container.</summary>
        protected virtual void ConfigureViewModelLocator()
        {
            Mvvm.ViewModelLocationProvider.SetDefaultViewModelFactory(type => Container.Resolve(type));
        }

        protected virtual void Initialize()
        {
            ContainerLocator.SetContainerExtension(CreateContainerExtension);
            containerExtension = ContainerLocator.Current;
            moduleCatalog = CreateModuleCatalog();
            RegisterRequiredTypes(containerExtension);
            RegisterTypes(containerExtension);
            containerExtension.FinalizeExtension();

            ConfigureModuleCatalog(moduleCatalog);

            ConfigureRegionAdapterMappings(containerExtension.Resolve<RegionAdapterMappings>());
            ConfigureDefaultRegionBehaviors(containerExtension.Resolve<IRegionBehaviorFactory>());

            var shell = CreateShell();
            if (shell != null)
            {
                MvvmHelpers.AutowireViewModel(shell);
                RegionManager.SetRegionManager(shell, containerExtension.Resolve<IRegionManager>());
                RegionManager.UpdateRegions();
                InitializeShell(shell);
            }

            InitializeModules();
        }

        protected abstract IContainerExtension CreateContainerExtension();

        protected virtual void RegisterRequiredTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterInstance(moduleCatalog);
            containerRegistry.RegisterSingleton<IDialogService, DialogService>();
            containerRegistry.Register<IDialogWindow, DialogWindow>();
            containerRegistry.RegisterSingleton<IModuleInitializer, ModuleInitializer>();
            containerRegistry.RegisterSingleton<IModuleManager, ModuleManager>();
            containerRegistry.RegisterSingleton<RegionAdapterMappings>();
            containerRegistry.RegisterSingleton<IRegionManager, RegionManager>();
            containerRegistry.RegisterSingleton<IEventAggregator, EventAggregator>();
            containerRegistry.RegisterSingleton<IRegionViewRegistry, RegionViewRegistry>();
            containerRegistry.RegisterSingleton<IRegionBehaviorFactory, RegionBehaviorFactory>();
        }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected virtual IModuleCatalog CreateModuleCatalog() => new ModuleCatalog();

        protected virtual void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
        }

        protected virtual void ConfigureRegionAdapterMappings(RegionAdapterMappings regionAdapterMappings)
        {
            // This stub maps only ContentControl and ItemsControl, while Prism also maps Selector
            // to its own adapter.
            regionAdapterMappings.RegisterMapping<ContentControl, ContentControlRegionAdapter>();
            regionAdapterMappings.RegisterMapping<ItemsControl, ItemsControlRegionAdapter>();
        }

        protected virtual void ConfigureDefaultRegionBehaviors(IRegionBehaviorFactory regionBehaviors)
        {
            // This stub adds only these two default behaviors, while Prism adds several more, such
            // as RegionMemberLifetime and SyncRegionContext.
            regionBehaviors.AddIfMissing(AutoPopulateRegionBehavior.BehaviorKey, typeof(AutoPopulateRegionBehavior));
            regionBehaviors.AddIfMissing(RegionActiveAwareBehavior.BehaviorKey, typeof(RegionActiveAwareBehavior));
        }

        protected abstract Window CreateShell();

        protected virtual void InitializeShell(Window shell)
        {
            MainWindow = shell;
        }

        protected virtual void InitializeModules()
        {
            Container.Resolve<IModuleManager>().Run();
        }

        protected virtual void OnInitialized()
        {
            MainWindow?.Show();
        }
    }
}

namespace Prism.Unity
{
    /// <summary>The Prism application on the Unity container.</summary>
    public abstract class PrismApplication : PrismApplicationBase
    {
        protected override IContainerExtension CreateContainerExtension() => new UnityContainerExtension();
    }
}
