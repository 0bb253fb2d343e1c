/*
 * Reads this module's settings and subscribes to their changes under the same "StockItemStats"
 * section key, so the key has to stay identical in both calls.
 */
using System;
using System.Runtime.CompilerServices;
using CyroRex.Portos.Link.Modules.StockItemStats.Configuration.Models;
using CyroRex.PrismWpfApp.Abstractions.Configuration;

namespace CyroRex.Portos.Link.Modules.StockItemStats;

internal static class IReadOnlyAppSettingsExtensions
{
    public static IStockItemStatsModuleSettings GetModuleSettings(this IReadOnlyAppSettings appSettings)
    {
        ArgumentNullException.ThrowIfNull(appSettings, nameof(appSettings));

        return appSettings.GetModuleSettings<StockItemStatsModuleSettingsDto>("StockItemStats");
    }

    /// <summary>
    /// The returned value may be null, so callers must check it before disposing it.
    /// </summary>
    public static IDisposable? GetModuleSettingsChangeToken(this IReadOnlyAppSettings appSettings, Action moduleSettingsChangedCallback)
    {
        ArgumentNullException.ThrowIfNull(appSettings, nameof(appSettings));

        return appSettings.GetModuleSettingsChangeToken("StockItemStats", moduleSettingsChangedCallback);
    }
}
