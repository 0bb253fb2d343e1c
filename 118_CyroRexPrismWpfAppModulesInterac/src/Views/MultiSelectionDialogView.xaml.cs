using System.Windows.Controls;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.Views;

internal partial class MultiSelectionDialogView : UserControl
{
    public MultiSelectionDialogView()
    {
        // InitializeComponent builds the content from the paired XAML file.
        InitializeComponent();
    }
}
