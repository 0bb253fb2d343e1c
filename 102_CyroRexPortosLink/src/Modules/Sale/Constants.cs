/*
 * Compile-time strings for the sale module: a configuration section name, plus Slovak display
 * title and description.
 */
namespace CyroRex.Portos.Link.Modules.Sale;

internal static class Constants
{
    public const string ConfigurationSectionName = "Sale";
    
    public const string ModuleTitle = "Export predaja";
    
    public const string ModuleDescription = "Exportuje doklady alebo tovar vo zvolenom formáte.";
}
