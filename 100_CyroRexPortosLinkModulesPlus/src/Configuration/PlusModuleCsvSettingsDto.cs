/*
 * Carries the nullable CSV export and import switches as read from configuration, and exposes them
 * through IPlusModuleCsvSettings, where a missing value falls back to true.
 */
namespace CyroRex.Portos.Link.Modules.Plus.Configuration
{
    internal sealed class PlusModuleCsvSettingsDto : IPlusModuleCsvSettings
    {
        public const bool IsExportEnabledFallbackValue = true;
        public const bool IsImportEnabledFallbackValue = true;

        public bool? IsExportEnabled { get; set; }
        public bool? IsImportEnabled { get; set; }

        bool IPlusModuleCsvSettings.IsExportEnabled => IsExportEnabled ?? IsExportEnabledFallbackValue;
        bool IPlusModuleCsvSettings.IsImportEnabled => IsImportEnabled ?? IsImportEnabledFallbackValue;
    }
}
