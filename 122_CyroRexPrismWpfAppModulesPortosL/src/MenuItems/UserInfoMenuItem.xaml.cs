using System.Windows.Controls;
using Prism.Regions;

namespace CyroRex.PrismWpfApp.Modules.PortosLogin.MenuItems;

/// <summary>
/// Shows the signed-in user in the app toolbar, with the logout button.
/// </summary>
[ViewSortHint("90")]
internal partial class UserInfoMenuItem : UserControl
{
    public UserInfoMenuItem()
    {
        InitializeComponent();
    }
}
