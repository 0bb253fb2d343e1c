using System;
using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.PrismWpfApp.Modules.Appearance.Resources;

namespace CyroRex.PrismWpfApp.Modules.Appearance.Configuration;

internal static class IReadOnlyAppSettingsExtensions
{
    public static AppearanceSettingsDto GetModuleSettings(this IReadOnlyAppSettings appSettings)
    {
        if (appSettings is null)
        {
            throw new ArgumentNullException(nameof(appSettings));
        }

        // Reads the module's own configuration section into the DTO.
        return appSettings.GetModuleSettings<AppearanceSettingsDto>(Constants.ConfigurationSectionName);
    }
}
