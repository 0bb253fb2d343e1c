/*
 * Reads the sale module's settings and subscribes to their changes, both under the fixed section
 * key "Sale". Reading binds that section to SaleModuleSettingsDto and returns it as
 * ISaleModuleSettings.
 */
using System;
using CyroRex.Portos.Link.Modules.Sale.Configuration.Models;
using CyroRex.PrismWpfApp.Abstractions.Configuration;

namespace CyroRex.Portos.Link.Modules.Sale;

internal static class IReadOnlyAppSettingsExtensions
{
    public static ISaleModuleSettings GetModuleSettings(this IReadOnlyAppSettings appSettings)
    {
        if (appSettings is null)
        {
            throw new ArgumentNullException(nameof(appSettings));
        }

        return appSettings.GetModuleSettings<SaleModuleSettingsDto>("Sale");
    }

    public static IDisposable GetModuleSettingsChangeToken(this IReadOnlyAppSettings appSettings, Action moduleSettingsChangedCallback)
    {
        if (appSettings is null)
        {
            throw new ArgumentNullException(nameof(appSettings));
        }

        // Must use the same key as GetModuleSettings, otherwise the callback would watch a
        // different section from the one that is read.
        return appSettings.GetModuleSettingsChangeToken("Sale", moduleSettingsChangedCallback);
    }
}
