/*
 * Settings-view code-behind: its constructor loads the XAML, and Prism's sort hint orders the view
 * within its region.
 */
using Prism.Regions;

namespace CyroRex.Portos.Link.Modules.StockItemStats.Configuration.Views;

[ViewSortHint("14")]
internal partial class StockItemStatsModuleSettingsView
{
    public StockItemStatsModuleSettingsView()
    {
        InitializeComponent();
    }
}
