/*
 * Section key for stored and legacy settings, plus the module's title and description text.
 */
namespace CyroRex.Portos.Link.Modules.Plus;

internal static class Constants
{
    public const string ConfigurationSectionName = "Plus";
    public const string ModuleTitle = "Tovar";
    public const string ModuleDescription = "Export a import tovarov v systéme PORTOS.";
}
