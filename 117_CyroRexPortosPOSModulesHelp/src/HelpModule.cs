/*
 * Adds the help feature to the host when Prism initializes the module. It builds the menu item
 * from the static options' address and registers it with the shared menu registry, so Options must
 * hold a valid address before then.
 */
using CyroRex.Portos.POS.Modules.Help.AppMenuItems;
using CyroRex.PrismWpfApp.Abstractions.Services.AppMenu;
using Prism.Ioc;
using Prism.Modularity;

namespace CyroRex.Portos.POS.Modules.Help
{
    internal sealed class HelpModule : IModule
    {
        internal static HelpModuleOptions Options { get; set; } = new();

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }

        public void OnInitialized(IContainerProvider container)
        {
            // The tuple supplies the string constructor argument by type; the container resolves
            // the interaction service.
            var item = container.Resolve<HelpAppMenuItem>((typeof(string), Options.HelpUrl));

            var appMenuRegistry = container.Resolve<IAppMenuRegistry>();
            appMenuRegistry.AddItem(item);
        }
    }
}
