/*
 * Code-behind for a settings user control; its "9999" sort hint places it after views with lower
 * hints in a Prism region.
 */
using Prism.Regions;
using System.Windows.Controls;

namespace CyroRex.PrismWpfApp.Modules.Serilog.Configuration.Views;

[ViewSortHint("9999")]
internal partial class SerilogModuleSettingsView : UserControl
{
    public SerilogModuleSettingsView()
    {
        // Builds the control's content from its XAML markup.
        InitializeComponent();
    }
}
