using System;
using System.IO;
using System.Windows;
using CyroRex.Portos.Core;
using CyroRex.Portos.Core.Events;
using CyroRex.Portos.Link.Modules.Customers;
using CyroRex.Portos.Link.Modules.Dashboard;
using CyroRex.Portos.Link.Modules.Interactivity;
using CyroRex.Portos.Link.Modules.Plus;
using CyroRex.Portos.Link.Modules.Sale;
using CyroRex.Portos.Link.Modules.SaleStats;
using CyroRex.Portos.Link.Modules.StockItemStats;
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

namespace CyroRex.Portos.Link;

/// <summary>
/// Portos Link (generation 2): the PrismWpfApp shell with its settings, the shared modules, the
/// Portos API module and the Link modules. The first screen is the login view; after sign-in the
/// dashboard opens. The legacy settings are the YAML settings of Portos Link generation 1.
/// </summary>
internal sealed class App : PrismApplication
{
    private const string Title = "Portos Link";

    [STAThread]
    public static void Main()
    {
        new App().Run();
    }

    /// <summary>
    /// The settings file in the user's local application data folder.
    /// </summary>
    private static string SettingsFilePath => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CyroRex", Title, "appsettings.json");

    protected override Window CreateShell() => Container.Resolve<MainWindow>();

    protected override void RegisterTypes(IContainerRegistry containerRegistry)
    {
        var appSettings = AppSettings.Load(SettingsFilePath);
        containerRegistry.RegisterInstance<IAppSettings>(appSettings);
        containerRegistry.RegisterInstance<IReadOnlyAppSettings>(appSettings);
        containerRegistry.RegisterInstance<IWindowTitleProvider>(new WindowTitleProvider(Title));
        containerRegistry.RegisterSnackbar();

        containerRegistry.RegisterSingleton<DrawersState>();
        containerRegistry.RegisterSingleton<IDrawersState>(container => container.Resolve<DrawersState>());
        containerRegistry.RegisterSingleton<IAppDrawerService, AppDrawerService>();
        containerRegistry.RegisterSingleton<AppMenuViewModel>();
        containerRegistry.RegisterSingleton<IAppMenuViewModel>(container => container.Resolve<AppMenuViewModel>());
        containerRegistry.RegisterSingleton<IAppMenuRegistry>(container => container.Resolve<AppMenuViewModel>());
        containerRegistry.RegisterSingleton<IAppMenuNavigationInfoProvider, AppMenuNavigationInfoProvider>();
        containerRegistry.RegisterSingleton<MainWindowViewModel>();
        containerRegistry.RegisterSingleton<IAppNavigationInfoAware>(container => container.Resolve<MainWindowViewModel>());

        ConfigurationModule.Options = new ConfigurationModuleOptions
        {
            LegacySettingsMigrationOptions = new LegacySettingsMigrationOptions
            {
                ContentFormat = SettingsFileContentFormat.Yaml,
                FilePath = Path.Combine(AppContext.BaseDirectory, "appsettings.yml"),
                BackupFilePath = Path.Combine(AppContext.BaseDirectory, "appsettings.yml.bak"),
            },
        };
        // Generation 1 signed in as the device "mPOS Link".
        ApiModule.Options = new ApiModuleOptions { Environment = Envs.Tool, DefaultDeviceName = "mPOS Link" };
        ApiModule.Options.NotificationEventSubscriptionRequestBuilder.AddAllResources(
            ResourceChangeAction.Created, ResourceChangeAction.Updated, ResourceChangeAction.Deleted);
        LoginModule.Options = new LoginModuleOptions { NavigateToLoginViewAfterInitialized = true, Title = "Prihlásenie" };
    }

    protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
    {
        // Serilog first: the other modules log through its logger factory. The dashboard comes
        // before the Link modules, which add their items to its registry.
        moduleCatalog
            .AddModule<SerilogModule>()
            .AddModule<InteractivityModule>()
            .AddModule<FileInteractivityModule>()
            .AddModule<LocalizationModule>()
            .AddModule<AppearanceModule>()
            .AddModule<ConfigurationModule>()
            .AddModule<ApiModule>()
            .AddModule<LoginModule>()
            .AddModule<SharedModule>()
            .AddModule<LinkInteractivityModule>()
            .AddModule<DashboardModule>()
            .AddModule<CustomersModule>()
            .AddModule<PlusModule>()
            .AddModule<SaleModule>()
            .AddModule<SaleStatsModule>()
            .AddModule<StockItemStatsModule>();
    }

    protected override void ConfigureRegionAdapterMappings(RegionAdapterMappings regionAdapterMappings)
    {
        base.ConfigureRegionAdapterMappings(regionAdapterMappings);
        regionAdapterMappings.ConfigureCyroRexPrismWpfAppRegionAdapterMappings();
    }

    protected override void ConfigureDefaultRegionBehaviors(IRegionBehaviorFactory regionBehaviors)
    {
        base.ConfigureDefaultRegionBehaviors(regionBehaviors);
        regionBehaviors.AddIfMissing<NotifyNavigationInfoAwareRegionBehavior>();
        regionBehaviors.AddIfMissing<RaiseNavigatedEventRegionBehavior>();
        regionBehaviors.AddIfMissing<DependentViewRegionBehavior>();
    }

    protected override void OnInitialized()
    {
        this.SubscribeToAppUnhandledExceptions(Container.Resolve<ILoggerFactory>().CreateLogger<App>());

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
