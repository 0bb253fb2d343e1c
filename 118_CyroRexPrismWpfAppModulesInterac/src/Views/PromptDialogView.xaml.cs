using System.Windows;
using System.Windows.Controls;
using CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.Views;

internal partial class PromptDialogView : UserControl
{
    public PromptDialogView()
    {
        InitializeComponent();
    }

    // PasswordBox.Password is not bindable, so the typed text is handed to the view model here.
    private void OnPasswordChanged(object sender, RoutedEventArgs e)
    {
        if (DataContext is IPromptDialogViewModel viewModel)
        {
            viewModel.Value = passwordBox.Password;
        }
    }
}
