/*
 * Registers the localization service as a singleton, then, once Prism initializes the module,
 * places the settings view in its region and creates the controller.
 */
using Microsoft.Extensions.Configuration;
using CyroRex.PrismWpfApp.Abstractions.Configuration.Forms;
using CyroRex.PrismWpfApp.Modules.Localization.Configuration.Views;
using CyroRex.PrismWpfApp.Modules.Localization.Controllers;
using CyroRex.PrismWpfApp.Modules.Localization.Services;
using Prism.Ioc;
using Prism.Modularity;

namespace CyroRex.PrismWpfApp.Modules.Localization;

internal sealed class LocalizationModule : IModule
{
    /// <inheritdoc />
    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
        containerRegistry.RegisterSingleton<ILocalizationService, LocalizationService>();
    }

    /// <inheritdoc />
    public void OnInitialized(IContainerProvider containerProvider)
    {
        var regionManager = containerProvider.Resolve<Prism.Regions.IRegionManager>();
        regionManager.RegisterViewWithRegion("AppModuleSettingsRegion", typeof(LocalizationModuleSettingsView));

        // The resolved instance is thrown away, so this call matters only for the work done while
        // constructing it.
        _ = containerProvider.Resolve<LocalizationController>();
    }
}
