/*
 * Shared identifiers: the configuration section name, plus the user-facing module title and
 * description, both in Slovak.
 */
namespace CyroRex.Portos.Link.Modules.SaleStats;

internal static class Constants
{
    public const string ConfigurationSectionName = "SaleStats";
    public const string ModuleTitle = "Štatistiky predaja";
    public const string ModuleDescription = "Exportuje štatistiky predaja obsahujúce rozpis trižeb a nákladov podľa tovarových skupín a tovarov.";
}
