/*
 * Names of the settings banner and footer regions; each value equals its constant's own
 * identifier.
 */
namespace CyroRex.PrismWpfApp.Modules.Configuration.Navigation
{
    internal static class RegionNames
    {
        public const string SettingsBannerRegion = nameof(SettingsBannerRegion);

        public const string SettingsFooterRegion = nameof(SettingsFooterRegion);
    }
}
