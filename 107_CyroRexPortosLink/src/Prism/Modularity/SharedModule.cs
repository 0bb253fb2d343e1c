/*
 * Prism module that registers DailySalesReportsSelector for IDailySalesReportsSelector with a
 * plain Register call, so each resolve gets a new instance; initialization does nothing.
 */
using Prism.Ioc;
using Prism.Modularity;
using CyroRex.Portos.Link.Shared.Controls;

namespace Prism.Modularity
{
    internal sealed class SharedModule : IModule
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.Register<IDailySalesReportsSelector, DailySalesReportsSelector>();
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {

        }
    }
}
