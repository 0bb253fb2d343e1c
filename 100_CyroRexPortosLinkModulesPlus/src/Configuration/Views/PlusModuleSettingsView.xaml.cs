/*
 * WPF settings control; Prism orders region views by the "09" sort hint.
 */
using Prism.Regions;
using System.Windows.Controls;

namespace CyroRex.Portos.Link.Modules.Plus.Configuration.Views;

[ViewSortHint("09")]
internal partial class PlusModuleSettingsView : UserControl
{
    public PlusModuleSettingsView()
    {
        // Loads the paired XAML markup and builds its elements.
        InitializeComponent();
    }
}
