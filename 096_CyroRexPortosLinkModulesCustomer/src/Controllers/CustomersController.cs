/*
 * Keeps the customers dashboard menu item registered in line with the module settings' IsActive
 * flag. The constructor subscribes ApplyModuleSettings to settings changes and then runs it once,
 * so the current state applies without waiting for a change. A lock and a registration flag make
 * each add or remove happen only on an actual transition. Disposing releases the change
 * subscription.
 */
using System;
using CyroRex.Portos.Link.Business.Services.DashboardMenu;
using CyroRex.Portos.Link.Modules.Customers.MenuItems;
using CyroRex.PrismWpfApp.Abstractions.Configuration;

namespace CyroRex.Portos.Link.Modules.Customers.Controllers;

internal sealed class CustomersController : IDisposable
{
    /// <summary>
    /// Records whether this instance has added the menu item, so repeated callbacks with the same
    /// IsActive value never add or remove it twice.
    /// </summary>
    private bool isDashboardMenuItemRegistered;
    private readonly object appSettingsLock = new();
    private readonly IReadOnlyAppSettings appSettings;
    private readonly IDashboardMenuRegistry dashboardMenuRegistry;
    private readonly IDisposable moduleSettingsChangeToken;


    public CustomersController(IReadOnlyAppSettings appSettings, IDashboardMenuRegistry dashboardMenuRegistry)
    {
        this.appSettings = appSettings ?? throw new ArgumentNullException(nameof(appSettings));
        this.dashboardMenuRegistry = dashboardMenuRegistry ?? throw new ArgumentNullException(nameof(dashboardMenuRegistry));

        // Subscribing before the first apply means a change arriving in between still triggers a
        // callback; the lock serializes that callback with the direct call below.
        this.moduleSettingsChangeToken = this.appSettings.GetModuleSettingsChangeToken(this.ApplyModuleSettings);

        this.ApplyModuleSettings();
    }


    private void ApplyModuleSettings()
    {
        lock (this.appSettingsLock)
        {
            var moduleSettings = this.appSettings.GetModuleSettings();

            if (moduleSettings.IsActive)
            {
                if (!this.isDashboardMenuItemRegistered)
                {
                    this.dashboardMenuRegistry.AddItem<CustomersDashboardMenuItem>();

                    this.isDashboardMenuItemRegistered = true;
                }
            }
            else
            {
                if (this.isDashboardMenuItemRegistered)
                {
                    this.dashboardMenuRegistry.RemoveItem<CustomersDashboardMenuItem>();

                    this.isDashboardMenuItemRegistered = false;
                }
            }
        }
    }


    #region IDisposable members

    private bool disposedValue;

    private void Dispose(bool disposing)
    {
        if (!this.disposedValue)
        {
            if (disposing)
            {
                // Stops settings-change callbacks; disposedValue turns any later Dispose call into
                // a no-op.
                this.moduleSettingsChangeToken.Dispose();
            }

            this.disposedValue = true;
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    #endregion
}
