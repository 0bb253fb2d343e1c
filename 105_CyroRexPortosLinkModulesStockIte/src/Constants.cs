/*
 * Module-wide constants: the configuration section key, which nameof makes equal to
 * "StockItemStats", plus the Slovak display title and description.
 */
namespace CyroRex.Portos.Link.Modules.StockItemStats;

internal static class Constants
{
	public const string ConfigurationSectionName = nameof(StockItemStats);

	public const string ModuleTitle = "Pohyby na skladovej karte";
	
	public const string ModuleDescription = "Vyhotoví rozpis pohybov na skladovej karte naprieč dokladmi, skladovými pohybmi a inventúrami.";
}
