using System;
using System.IO;
using System.Windows;
using CyroRex.Portos.Core;
using CyroRex.Portos.Core.Events;
using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.PrismWpfApp.Abstractions.Services.AppMenu;
using CyroRex.PrismWpfApp.Abstractions.Services.Drawers;
using CyroRex.PrismWpfApp.Core.Navigation;
using CyroRex.PrismWpfApp.Core.Navigation.RegionContentInfoAware;
using CyroRex.PrismWpfApp.Core.RegionBehaviors;
using CyroRex.PrismWpfApp.Modules.Appearance;
using CyroRex.PrismWpfApp.Modules.Configuration;
using CyroRex.PrismWpfApp.Modules.FileInteractivity;
using CyroRex.PrismWpfApp.Modules.Interactivity;
using CyroRex.PrismWpfApp.Modules.Localization;
using CyroRex.PrismWpfApp.Modules.PortosApi;
using CyroRex.PrismWpfApp.Modules.PortosLogin;
using CyroRex.PrismWpfApp.Modules.Serilog;
using CyroRex.PrismWpfApp.Shell;
using CyroRex.PrismWpfApp.Shell.Configuration;
using CyroRex.PrismWpfApp.Shell.ViewModels;
using CyroRex.PrismWpfApp.Shell.Windows;
using Microsoft.Extensions.Logging;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using Prism.Unity;

namespace CyroRex.Portos.POS;

/// <summary>
/// A Portos desktop program on the PrismWpfApp shell: the shell with its settings, the shared
/// modules and the Portos API and login modules. The first screen is the login view. A program
/// names its title, its API module options and the modules it adds.
/// </summary>
internal abstract class PortosApplication : PrismApplication
{
    /// <summary>
    /// Used both as the window title and as a folder under LocalApplicationData\CyroRex, so
    /// programs with different titles keep separate settings files.
    /// </summary>
    protected abstract string Title { get; }

    /// <summary>
    /// The settings file in the user's local application data folder.
    /// </summary>
    private string SettingsFilePath => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CyroRex", Title, "appsettings.json");

    /// <summary>
    /// Called once during type registration. The result becomes ApiModule.Options, and the
    /// notification resources are then added to it.
    /// </summary>
    protected abstract ApiModuleOptions CreateApiModuleOptions();

    /// <summary>
    /// Sets the options of the modules that the program adds.
    /// </summary>
    protected virtual void ConfigureModuleOptions(IAppSettings appSettings)
    {
    }

    protected override Window CreateShell() => Container.Resolve<MainWindow>();

    protected override void RegisterTypes(IContainerRegistry containerRegistry)
    {
        // Loaded first so that one instance backs both the writable and the read-only interface.
        // After Save reloads it, readers of either interface see the new values.
        var appSettings = AppSettings.Load(SettingsFilePath);
        containerRegistry.RegisterInstance<IAppSettings>(appSettings);
        containerRegistry.RegisterInstance<IReadOnlyAppSettings>(appSettings);
        containerRegistry.RegisterInstance<IWindowTitleProvider>(new WindowTitleProvider(Title));
        containerRegistry.RegisterSnackbar();

        containerRegistry.RegisterSingleton<DrawersState>();
        // Resolving through the concrete registration keeps a single DrawersState behind both
        // types.
        containerRegistry.RegisterSingleton<IDrawersState>(container => container.Resolve<DrawersState>());
        containerRegistry.RegisterSingleton<IAppDrawerService, AppDrawerService>();
        containerRegistry.RegisterSingleton<AppMenuViewModel>();
        // One AppMenuViewModel is both the menu and the registry, so items added through
        // IAppMenuRegistry appear in the same menu.
        containerRegistry.RegisterSingleton<IAppMenuViewModel>(container => container.Resolve<AppMenuViewModel>());
        containerRegistry.RegisterSingleton<IAppMenuRegistry>(container => container.Resolve<AppMenuViewModel>());
        containerRegistry.RegisterSingleton<IAppMenuNavigationInfoProvider, AppMenuNavigationInfoProvider>();
        containerRegistry.RegisterSingleton<MainWindowViewModel>();
        // The window's view model also receives the navigation info, as one shared instance.
        containerRegistry.RegisterSingleton<IAppNavigationInfoAware>(container => container.Resolve<MainWindowViewModel>());

        // Module options are static. Setting them during the app's own registration puts them in
        // place before the modules register and initialize.
        ConfigurationModule.Options = new ConfigurationModuleOptions
        {
            LegacySettingsMigrationOptions = new LegacySettingsMigrationOptions
            {
                ContentFormat = SettingsFileContentFormat.Yaml,
                FilePath = Path.Combine(AppContext.BaseDirectory, "appsettings.yml"),
                BackupFilePath = Path.Combine(AppContext.BaseDirectory, "appsettings.yml.bak"),
            },
        };
        ApiModule.Options = CreateApiModuleOptions();
        // Requests change notifications for creation, update and deletion of every resource.
        ApiModule.Options.NotificationEventSubscriptionRequestBuilder.AddAllResources(
            ResourceChangeAction.Created, ResourceChangeAction.Updated, ResourceChangeAction.Deleted);
        // The login view opens as soon as the login module has initialized.
        LoginModule.Options = new LoginModuleOptions { NavigateToLoginViewAfterInitialized = true, Title = "Prihlásenie" };
        // Runs last, so a program can overwrite any option set above.
        ConfigureModuleOptions(appSettings);
    }

    protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
    {
        // Serilog first: the other modules log through its logger factory.
        moduleCatalog
            .AddModule<SerilogModule>()
            .AddModule<InteractivityModule>()
            .AddModule<FileInteractivityModule>()
            .AddModule<LocalizationModule>()
            .AddModule<AppearanceModule>()
            .AddModule<ConfigurationModule>()
            .AddModule<ApiModule>()
            .AddModule<LoginModule>();
    }

    protected override void ConfigureRegionAdapterMappings(RegionAdapterMappings regionAdapterMappings)
    {
        base.ConfigureRegionAdapterMappings(regionAdapterMappings);
        regionAdapterMappings.ConfigureCyroRexPrismWpfAppRegionAdapterMappings();
    }

    protected override void ConfigureDefaultRegionBehaviors(IRegionBehaviorFactory regionBehaviors)
    {
        base.ConfigureDefaultRegionBehaviors(regionBehaviors);
        // AddIfMissing keeps a behavior that is already registered under the same key.
        regionBehaviors.AddIfMissing<NotifyNavigationInfoAwareRegionBehavior>();
        regionBehaviors.AddIfMissing<RaiseNavigatedEventRegionBehavior>();
        regionBehaviors.AddIfMissing<DependentViewRegionBehavior>();
    }

    protected override void OnInitialized()
    {
        // Subscribed before the base call shows the shell, so exceptions raised from then on are
        // logged too.
        this.SubscribeToAppUnhandledExceptions(Container.Resolve<ILoggerFactory>().CreateLogger(GetType()));

        base.OnInitialized();
    }

    private sealed class WindowTitleProvider : IWindowTitleProvider
    {
        public WindowTitleProvider(string title)
        {
            Title = title;
        }

        public string Title { get; }
    }
}
