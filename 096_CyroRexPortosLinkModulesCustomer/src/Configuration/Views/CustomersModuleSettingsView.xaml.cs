/*
 * WPF user control whose constructor loads its XAML; ViewSortHint orders it among Prism region
 * views.
 */
using Prism.Regions;

namespace CyroRex.Portos.Link.Modules.Customers.Configuration.Views;

[ViewSortHint("10")]
internal partial class CustomersModuleSettingsView : System.Windows.Controls.UserControl
{
    public CustomersModuleSettingsView()
    {
        this.InitializeComponent();
    }
}
