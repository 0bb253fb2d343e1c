/*
 * Keeps the sale stats dashboard menu item in step with the module's IsActive setting. The
 * constructor subscribes to settings changes and then applies the current state once, and each
 * later change adds or removes the item. A flag guarded by a lock keeps the item from being
 * registered or removed twice. Disposing ends the subscription.
 */
using CyroRex.Portos.Link.Business.Services.DashboardMenu;
using CyroRex.Portos.Link.Modules.SaleStats.MenuItems;
using CyroRex.PrismWpfApp.Abstractions.Configuration;

namespace CyroRex.Portos.Link.Modules.SaleStats.Controllers;

internal sealed class SaleStatsController : IDisposable
{
    private readonly object appSettingsLock = new ();

    private bool isDashboardMenuItemRegistered;

    private readonly IReadOnlyAppSettings appSettings;
    private readonly IDashboardMenuRegistry dashboardMenuRegistry;
    private readonly IDisposable moduleSettingsChangeToken;

    public SaleStatsController(IReadOnlyAppSettings appSettings, IDashboardMenuRegistry dashboardMenuRegistry)
    {
        this.appSettings = appSettings ?? throw new ArgumentNullException(nameof(appSettings));
        this.dashboardMenuRegistry = dashboardMenuRegistry ?? throw new ArgumentNullException(nameof(dashboardMenuRegistry));

        // The subscription is made before the first apply, so a change that arrives during
        // construction is still handled; the lock keeps both calls from overlapping.
        moduleSettingsChangeToken = this.appSettings.GetModuleSettingsChangeToken(ApplyModuleSettings);
        ApplyModuleSettings();
    }

    private void ApplyModuleSettings()
    {
        lock (appSettingsLock)
        {
            var isActive = appSettings.GetModuleSettings().IsActive;

            // Only changes of state act: two active readings in a row add the item once, and an
            // inactive reading while unregistered does nothing.
            if (isActive && !isDashboardMenuItemRegistered)
            {
                dashboardMenuRegistry.AddItem<SaleStatsDashboardMenuItem>();
                isDashboardMenuItemRegistered = true;
            }
            else if (!isActive && isDashboardMenuItemRegistered)
            {
                dashboardMenuRegistry.RemoveItem<SaleStatsDashboardMenuItem>();
                isDashboardMenuItemRegistered = false;
            }
        }
    }

    #region IDisposable

    private bool disposedValue;

    private void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
                // Only the change subscription is released; a menu item that is already registered
                // stays in the registry.
                moduleSettingsChangeToken.Dispose();
            }

            disposedValue = true;
        }
    }

    public void Dispose()
    {
        Dispose( true);
        GC.SuppressFinalize( this);
    }

    #endregion
}
