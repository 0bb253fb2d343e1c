using CyroRex.Portos.Link.Infrastructure.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace CyroRex.Portos.Link.Modules.UIModule.Views
{
    public partial class LoginView : UserControl
    {
        private readonly ILoginViewModel viewModel;

        public LoginView(ILoginViewModel viewModel)
        {
            InitializeComponent();

            this.viewModel = viewModel;
            DataContext = viewModel;
        }

        /// <summary>
        /// A PasswordBox does not bind its password, so it is handed to the view model here.
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            viewModel.Password = passwordBox.Password;
        }
    }
}
