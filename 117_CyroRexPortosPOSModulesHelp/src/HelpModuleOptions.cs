/*
 * Holds the help address that HelpModule reads when building its menu item.
 */
namespace CyroRex.Portos.POS.Modules.Help
{
    internal sealed class HelpModuleOptions
    {
        public string HelpUrl { get; set; } = default!;
    }
}
