/*
 * Keeps the Plus dashboard menu item registered only while the module settings report the module
 * as active. The constructor subscribes to settings changes and then applies the current settings
 * once, so the registry matches the settings from the start. Each later change runs the same check
 * under a lock, and a flag prevents the item from being added or removed twice. Disposing ends the
 * change subscription.
 */
using CyroRex.Portos.Link.Business.Services.DashboardMenu;
using CyroRex.Portos.Link.Modules.Plus.MenuItems;
using CyroRex.PrismWpfApp.Abstractions.Configuration;

namespace CyroRex.Portos.Link.Modules.Plus.Controllers;

internal sealed class PlusController : IDisposable
{
    /// <summary>
    /// Records whether the registry currently holds the item, so a repeated true or false setting
    /// leaves the registry unchanged.
    /// </summary>
    private bool isDashboardMenuItemRegistered;

    private readonly IReadOnlyAppSettings appSettings;
    private readonly object appSettingsLock = new();
    private readonly IDashboardMenuRegistry dashboardMenuRegistry;
    private readonly IDisposable moduleSettingsChangeToken;

    public PlusController(IReadOnlyAppSettings appSettings, IDashboardMenuRegistry dashboardMenuRegistry)
    {
        this.appSettings = appSettings ?? throw new ArgumentNullException(nameof(appSettings));
        this.dashboardMenuRegistry = dashboardMenuRegistry ?? throw new ArgumentNullException(nameof(dashboardMenuRegistry));

        // The subscription is made before the first apply, so a change arriving in between is not
        // missed; the lock serializes the two calls.
        moduleSettingsChangeToken = this.appSettings.GetModuleSettingsChangeToken(ApplyModuleSettings);
        ApplyModuleSettings();
    }

    private void ApplyModuleSettings()
    {
        lock (appSettingsLock)
        {
            bool isActive = appSettings.GetModuleSettings().IsActive;

            if (isActive && !isDashboardMenuItemRegistered)
            {
                dashboardMenuRegistry.AddItem<PlusDashboardMenuItem>();
                isDashboardMenuItemRegistered = true;
            }
            else if (!isActive && isDashboardMenuItemRegistered)
            {
                dashboardMenuRegistry.RemoveItem<PlusDashboardMenuItem>();
                isDashboardMenuItemRegistered = false;
            }
        }
    }

    #region IDisposible

    private bool disposedValue;

    private void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
                // Only the settings subscription is released here; a menu item that is still
                // registered stays in the registry.
                moduleSettingsChangeToken.Dispose();
            }
            disposedValue = true;
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
    #endregion
}
