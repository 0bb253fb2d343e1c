/*
 * Keeps a dashboard menu item in step with the module's active flag in the app settings. The
 * constructor registers ApplyModuleSettings as the settings-change callback, keeps the returned
 * token, then applies the current settings once. Each apply adds the item when the module is
 * active and removes it when it is inactive. Disposing releases the change token.
 */
using CyroRex.Portos.Link.Business.Services.DashboardMenu;
using CyroRex.Portos.Link.Modules.StockItemStats.MenuItems;
using CyroRex.PrismWpfApp.Abstractions.Configuration;

namespace CyroRex.Portos.Link.Modules.StockItemStats.Controllers;

internal sealed class StockItemStatsController : IDisposable
{
    #region Fields

    /// <summary>
    /// Guards the read-check-update of the registration flag so that overlapping callbacks cannot
    /// both add or both remove the item.
    /// </summary>
    private readonly object appSettingsLock = new();
    /// <summary>
    /// Makes applies idempotent: active twice in a row adds the item only once.
    /// </summary>
    private bool isDashboardMenuItemRegistered;

    #endregion

    #region Constructors

    public StockItemStatsController(IReadOnlyAppSettings appSettings, IDashboardMenuRegistry dashboardMenuRegistry)
    {
        this.appSettings =
            appSettings ??
            throw new ArgumentNullException(nameof(appSettings));

        this.dashboardMenuRegistry =
            dashboardMenuRegistry ??
            throw new ArgumentNullException(nameof(dashboardMenuRegistry));

        moduleSettingsChangeToken = this.appSettings.GetModuleSettingsChangeToken(ApplyModuleSettings);

        // Brings the menu in line with the current settings at construction instead of waiting for
        // the first change.
        ApplyModuleSettings();
    }

    #endregion

    #region Methods

    private void ApplyModuleSettings()
    {
        lock (appSettingsLock)
        {
            var isModuleActive =
                appSettings.GetModuleSettings()
                    .IsActive;

            // Only a change of state acts; active with the item already added falls through both
            // branches.
            if (isModuleActive && isDashboardMenuItemRegistered == false)
            {
                dashboardMenuRegistry.AddItem<StockItemStatsDashboardMenuItem>();

                isDashboardMenuItemRegistered = true;
            }
            else if (isModuleActive == false && isDashboardMenuItemRegistered)
            {
                dashboardMenuRegistry.RemoveItem<StockItemStatsDashboardMenuItem>();

                isDashboardMenuItemRegistered = false;
            }
        }
    }

    #endregion

    #region IDisposable implementation

    private bool disposedValue;
    private readonly IReadOnlyAppSettings appSettings;
    private readonly IDashboardMenuRegistry dashboardMenuRegistry;
    private readonly IDisposable moduleSettingsChangeToken;

    private void Dispose(bool disposing)
    {
        // A second Dispose call does nothing, because the flag is already set.
        if (!disposedValue)
        {
            if (disposing)
            {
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
