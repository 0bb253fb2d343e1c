/*
 * Maps WPF ToolBarTray and ToolBar controls to their region adapters, so Prism can host regions
 * inside those controls.
 */
using CyroRex.PrismWpfApp.Core.RegionBehaviors;
using Prism.Regions;
using System.Windows.Controls;

namespace Prism.Ioc;

public static class PrismApplicationExtensions
{
    public static void ConfigureCyroRexPrismWpfAppRegionAdapterMappings(this RegionAdapterMappings regionAdapterMappings)
    {
        regionAdapterMappings.RegisterMapping<ToolBarTray, ToolBarTrayRegionAdapter>();
        regionAdapterMappings.RegisterMapping<ToolBar, ToolBarRegionAdapter>();
    }
}
