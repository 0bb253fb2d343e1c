/*
 * Shortcuts that read this module's settings and subscribe to changes in them, always under the
 * fixed module name "Login". A null settings object throws ArgumentNullException.
 */
using CyroRex.PrismWpfApp.Abstractions.Configuration;

namespace CyroRex.PrismWpfApp.Modules.PortosLogin;

internal static class IReadOnlyAppSettingsExtensions
{
    public static ILoginModuleSettings GetModuleSettings(this IReadOnlyAppSettings appSettings)
    {
        if (appSettings is null)
        {
            throw new ArgumentNullException(nameof(appSettings));
        }

        // Requests the section as LoginModuleSettingsDto, which fills in defaults for unset flags.
        return appSettings.GetModuleSettings<LoginModuleSettingsDto>(moduleName: "Login");
    }

    public static IDisposable? GetModuleSettingsChangeToken(this IReadOnlyAppSettings appSettings,
        Action moduleSettingsChangedCallback)
    {
        if (appSettings is null)
        {
            throw new ArgumentNullException(nameof(appSettings));
        }

        return appSettings.GetModuleSettingsChangeToken(moduleName: "Login", moduleSettingsChangedCallback);
    }
}
