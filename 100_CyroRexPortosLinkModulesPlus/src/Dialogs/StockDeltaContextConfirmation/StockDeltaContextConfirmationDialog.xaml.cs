/*
 * Code-behind for a WPF user control whose constructor only loads the layout defined in its XAML.
 */
using System.Windows.Controls;

namespace CyroRex.Portos.Link.Modules.Plus.Dialogs.StockDeltaContextConfirmation;
/// <summary>
/// Interaction logic for StockDeltaContextConfirmationDialog.xaml
/// </summary>
internal partial class StockDeltaContextConfirmationDialog : UserControl
{
    public StockDeltaContextConfirmationDialog()
    {
        InitializeComponent();
    }
}
