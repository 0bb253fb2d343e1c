/*
 * Keeps the Sale dashboard menu item in step with the module's IsActive setting. The constructor
 * subscribes to settings changes and then applies the current settings once. Each apply runs under
 * a lock and uses a flag, so the item is added when the module turns active and removed when it
 * turns inactive, never twice either way. Disposing releases the change subscription, stopping
 * further updates.
 */
using Microsoft.Extensions.Configuration;
using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.Portos.Link.Business.Services.DashboardMenu;
using CyroRex.Portos.Link.Modules.Sale.MenuItems;
using System;

namespace CyroRex.Portos.Link.Modules.Sale.Controllers
{
    internal sealed class SaleController : IDisposable
    {
        /// <summary>
        /// Serializes ApplyModuleSettings, which runs both from the constructor and from the change
        /// callback, so the flag and the registry stay consistent.
        /// </summary>
        private readonly object appSettingsLock = new object();
        private bool isDashboardMenuItemRegistered = false;
        private readonly IReadOnlyAppSettings appSettings;
        private readonly IDashboardMenuRegistry dashboardMenuRegistry;
        private readonly IDisposable moduleSettingsChangeToken;
        private bool disposedValue;

        public SaleController(
            IReadOnlyAppSettings appSettings,
            IDashboardMenuRegistry dashboardMenuRegistry)
        {
            this.appSettings = appSettings ?? throw new ArgumentNullException(nameof(appSettings));
            this.dashboardMenuRegistry = dashboardMenuRegistry ?? throw new ArgumentNullException(nameof(dashboardMenuRegistry));

            // Subscribing before the first apply means a change arriving in between still triggers
            // a later apply rather than being missed.
            moduleSettingsChangeToken = appSettings.GetModuleSettingsChangeToken(ApplyModuleSettings);
            ApplyModuleSettings();
        }

        private void ApplyModuleSettings()
        {
            lock (appSettingsLock)
            {
                var isSaleModuleActive = appSettings.GetModuleSettings().IsActive;

                // Example: active with the flag false adds the item, and active again does
                // nothing; a later inactive removes it once.
                if (isSaleModuleActive && !isDashboardMenuItemRegistered)
                {
                    dashboardMenuRegistry.AddItem<SaleDashboardMenuItem>();
                    isDashboardMenuItemRegistered = true;
                }
                else if (!isSaleModuleActive && isDashboardMenuItemRegistered)
                {
                    dashboardMenuRegistry.RemoveItem<SaleDashboardMenuItem>();
                    isDashboardMenuItemRegistered = false;
                }
            }
        }

        #region IDispose members

        private void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // This only ends change notifications; a registered menu item stays in the
                    // registry.
                    moduleSettingsChangeToken.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
