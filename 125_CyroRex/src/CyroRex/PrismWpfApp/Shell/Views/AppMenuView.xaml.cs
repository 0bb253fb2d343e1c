using System.Windows.Controls;

namespace CyroRex.PrismWpfApp.Shell.Views;

/// <summary>
/// The app menu drawer: the visible menu entries, sorted.
/// </summary>
internal partial class AppMenuView : UserControl
{
    public AppMenuView()
    {
        InitializeComponent();
    }
}
