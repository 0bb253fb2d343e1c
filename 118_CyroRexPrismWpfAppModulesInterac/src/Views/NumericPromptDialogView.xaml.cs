using System.Windows.Controls;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.Views;

internal partial class NumericPromptDialogView : UserControl
{
    public NumericPromptDialogView()
    {
        // InitializeComponent builds the content from the paired XAML file.
        InitializeComponent();
    }
}
