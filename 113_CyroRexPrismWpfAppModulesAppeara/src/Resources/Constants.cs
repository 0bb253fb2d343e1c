/*
 * Holds the section name under which BindTo stores these settings.
 */
namespace CyroRex.PrismWpfApp.Modules.Appearance.Resources;

internal static class Constants
{
    public const string ConfigurationSectionName = "Appearance";
}
