using System.Windows;
using System.Windows.Controls;
using CyroRex.PrismWpfApp.Modules.PortosLogin.ViewModels;

namespace CyroRex.PrismWpfApp.Modules.PortosLogin.Views;

internal partial class LoginView : UserControl
{
    public LoginView()
    {
        InitializeComponent();

        DataContextChanged += OnDataContextChanged;
    }

    private ILoginViewModel? ViewModel => DataContext as ILoginViewModel;

    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // A protected user name is typed into a password box like the PIN.
        var isUserNameProtected = ViewModel?.CredentialsForm.IsUserNameProtected == true;
        userNameTextBox.Visibility = isUserNameProtected ? Visibility.Collapsed : Visibility.Visible;
        userNamePasswordBox.Visibility = isUserNameProtected ? Visibility.Visible : Visibility.Collapsed;
    }

    // PasswordBox.Password is not bindable, so the typed text is handed to the form here.
    private void OnPasswordChanged(object sender, RoutedEventArgs e)
    {
        if (ViewModel is ILoginViewModel viewModel)
        {
            viewModel.CredentialsForm.Password = passwordBox.Password;
        }
    }

    private void OnUserNamePasswordChanged(object sender, RoutedEventArgs e)
    {
        if (ViewModel is ILoginViewModel viewModel)
        {
            viewModel.CredentialsForm.UserName = userNamePasswordBox.Password;
        }
    }
}
