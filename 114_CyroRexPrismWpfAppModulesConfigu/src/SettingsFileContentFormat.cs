/*
 * Formats a legacy settings file may use; the migration service loads both.
 */
namespace CyroRex.PrismWpfApp.Modules.Configuration
{
    public enum SettingsFileContentFormat
    {
        Json,

        Yaml,
    }
}
