/*
 * WPF user control for the sale stats module settings, placed among settings views by sort hint
 * "12".
 */
using Prism.Regions;
using System.Windows.Controls;

namespace CyroRex.Portos.Link.Modules.SaleStats.Configuration.Views;

[ViewSortHint("12")]
internal partial class SaleStatsModuleSettingsView : UserControl
{
    public SaleStatsModuleSettingsView()
    {
        InitializeComponent();
    }
}
