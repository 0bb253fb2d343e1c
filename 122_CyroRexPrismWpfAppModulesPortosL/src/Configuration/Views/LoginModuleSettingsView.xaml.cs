/*
 * WPF user control code-behind; Prism sorts it among region views by the hint string "05".
 */
using Prism.Regions;
using System.Windows.Controls;

namespace CyroRex.PrismWpfApp.Modules.PortosLogin.Configuration.Views;

[ViewSortHint("05")]
partial class LoginModuleSettingsView : UserControl
{
    public LoginModuleSettingsView()
    {
        // Builds the control from its XAML markup.
        InitializeComponent();
    }
}
