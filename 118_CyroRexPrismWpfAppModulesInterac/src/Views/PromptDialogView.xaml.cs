using System.Windows.Controls;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.Views;

internal partial class PromptDialogView : UserControl
{
    public PromptDialogView()
    {
        // InitializeComponent builds the content from the paired XAML file.
        InitializeComponent();
    }
}
