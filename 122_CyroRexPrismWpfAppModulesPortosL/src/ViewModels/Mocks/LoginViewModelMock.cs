/*
 * Login view model with fixed values: a logged-in user, no authentication in progress unless it is
 * set, and the fixed credentials form.
 */
using System.Windows.Input;
using Prism.Commands;
using CyroRex.PrismWpfApp.Core.Mvvm;
using CyroRex.PrismWpfApp.Core.Validation;

namespace CyroRex.PrismWpfApp.Modules.PortosLogin.ViewModels.Mocks;

internal sealed class LoginViewModelMock : ViewModelBase, ILoginViewModel
{
    public LoginViewModelMock() : base(null) =>
        LoginCommand = LogoutCommand = new DelegateCommand(executeMethod: delegate { });

    public string UserName => "Michael";

    public bool IsUserLoggedIn => true;

    public bool IsAuthenticationInProgress { get; set; }

    public ICredentialsForm CredentialsForm { get; } = new CredentialsFormMock();

    public ICommand LoginCommand { get; set; }
    public ICommand LogoutCommand { get; set; }
}
