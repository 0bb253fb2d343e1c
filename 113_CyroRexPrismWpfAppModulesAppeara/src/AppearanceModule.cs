using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.PrismWpfApp.Abstractions.Services.AppMenu;
using CyroRex.PrismWpfApp.Modules.Appearance.AppMenuItems;
using CyroRex.PrismWpfApp.Modules.Appearance.Configuration;
using CyroRex.PrismWpfApp.Modules.Appearance.Configuration.Views;
using CyroRex.PrismWpfApp.Modules.Appearance.Services;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace CyroRex.PrismWpfApp.Modules.Appearance;

/// <summary>
/// Applies the saved appearance, offers its settings form and the menu entry that closes the app.
/// </summary>
internal sealed class AppearanceModule : IModule
{
    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
        // One theme service for the whole app.
        containerRegistry.RegisterSingleton<IThemeService, ThemeService>();
    }

    public void OnInitialized(IContainerProvider containerProvider)
    {
        // The stored appearance is applied as soon as the module initializes, before any of its
        // views are shown.
        var settings = containerProvider.Resolve<IReadOnlyAppSettings>().GetModuleSettings();
        containerProvider.Resolve<IThemeService>().AdjustTheme(settings);

        // The settings form appears in the shared module settings region, ordered among other
        // modules' forms by its ViewSortHint.
        containerProvider.Resolve<IRegionManager>()
            .RegisterViewWithRegion("AppModuleSettingsRegion", typeof(AppearanceSettingsFormView));

        containerProvider.Resolve<IAppMenuRegistry>()
            .AddItem<ExitApplicationAppMenuItem>();
    }
}
