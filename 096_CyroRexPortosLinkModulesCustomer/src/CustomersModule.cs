/*
 * Reads the "Customers" section of the app settings and registers a callback for changes to it,
 * through two extension methods. When Prism initializes the module, it registers the settings view
 * with a named region and resolves the customers controller from the container.
 */
using System;
using CyroRex.Portos.Link.Modules.Customers.Configuration;
using CyroRex.Portos.Link.Modules.Customers.Controllers;
using CyroRex.Portos.Link.Modules.Customers.Configuration.Views;
using CyroRex.PrismWpfApp.Abstractions.Configuration;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace CyroRex.Portos.Link.Modules.Customers
{
    internal static class IReadOnlyAppSettingsExtensions
    {
        public static ICustomersModuleSettings GetModuleSettings(this IReadOnlyAppSettings appSettings)
        {
            if (appSettings is null)
            {
                throw new ArgumentNullException(nameof(appSettings));
            }

            // Uses the same "Customers" key as the change token below, so both calls refer to one
            // settings section.
            return appSettings.GetModuleSettings<CustomersModuleSettingsDto>("Customers", (ObjectFactory)null);
        }

        public static IDisposable GetModuleSettingsChangeToken(this IReadOnlyAppSettings appSettings, Action moduleSettingsChangedCallback)
        {
            if (appSettings is null)
            {
                throw new ArgumentNullException(nameof(appSettings));
            }

            return appSettings.GetModuleSettingsChangeToken("Customers", moduleSettingsChangedCallback);
        }
    }

    public partial class CustomersModule : IModule
    {
        public void OnInitialized(IContainerProvider container)
        {
            var regionManager = container.Resolve<IRegionManager>();
            // Prism's view discovery creates the view when this region is displayed.
            regionManager.RegisterViewWithRegion("AppModuleSettingsRegion", typeof(CustomersModuleSettingsView));
            // The returned instance is not kept; the call only makes the container create or fetch
            // the controller during module initialization.
            container.Resolve<CustomersController>();
        }
    }
}
