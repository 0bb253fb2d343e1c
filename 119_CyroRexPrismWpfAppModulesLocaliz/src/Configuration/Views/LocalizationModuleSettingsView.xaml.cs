/*
 * Code-behind for a WPF settings user control that only loads its markup-defined content when
 * constructed.
 */
using System.Windows.Controls;

namespace CyroRex.PrismWpfApp.Modules.Localization.Configuration.Views;

/// <summary>
/// Interaction logic for LocalizationModuleSettingsView.xaml
/// </summary>
internal partial class LocalizationModuleSettingsView : UserControl
{
    public LocalizationModuleSettingsView()
    {
        InitializeComponent();
    }
}
