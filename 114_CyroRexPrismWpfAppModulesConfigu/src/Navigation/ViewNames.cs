/*
 * View names for navigation; each value equals its identifier, e.g. "SettingsView".
 */
namespace CyroRex.PrismWpfApp.Modules.Configuration.Navigation
{
    internal static class ViewNames
    {
        public const string SettingsView = nameof(SettingsView);

        public const string LegacySettingsMigrationView = nameof(LegacySettingsMigrationView);
    }
}
