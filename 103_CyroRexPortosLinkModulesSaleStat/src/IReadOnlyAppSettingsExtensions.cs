/*
 * Adds null-checked extension methods that read the sale statistics module's settings and
 * subscribe to their changes, both under the fixed section key "SaleStats".
 */
using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.Portos.Link.Modules.SaleStats.Configuration.Models;

namespace CyroRex.Portos.Link.Modules.SaleStats
{
    internal static class IReadOnlyAppSettingsExtensions
    {
        public static ISaleStatsModuleSettings GetModuleSettings(this IReadOnlyAppSettings appSettings)
        {
            if (appSettings is null)
                throw new ArgumentNullException(nameof(appSettings));

            return appSettings.GetModuleSettings<SaleStatsModuleSettingsDto>("SaleStats");
        }

        /// <summary>
        /// Uses the same "SaleStats" key as GetModuleSettings, so the two must change together; the
        /// returned handle may be null.
        /// </summary>
        public static IDisposable? GetModuleSettingsChangeToken(this IReadOnlyAppSettings appSettings, Action moduleSettingsChangedCallback)
        {
            if (appSettings is null)
                throw new ArgumentNullException(nameof(appSettings));

            return appSettings.GetModuleSettingsChangeToken("SaleStats", moduleSettingsChangedCallback);
        }
    }
}
