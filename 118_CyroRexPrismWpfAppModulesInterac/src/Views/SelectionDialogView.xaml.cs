using System.Windows.Controls;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.Views;

internal partial class SelectionDialogView : UserControl
{
    public SelectionDialogView()
    {
        // InitializeComponent builds the content from the paired XAML file.
        InitializeComponent();
    }
}
