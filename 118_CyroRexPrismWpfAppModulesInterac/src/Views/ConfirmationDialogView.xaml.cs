using System.Windows.Controls;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.Views;

internal partial class ConfirmationDialogView : UserControl
{
    public ConfirmationDialogView()
    {
        // InitializeComponent builds the content from the paired XAML file.
        InitializeComponent();
    }
}
