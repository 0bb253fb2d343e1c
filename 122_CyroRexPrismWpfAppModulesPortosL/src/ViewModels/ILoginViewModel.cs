using System.Windows.Input;

namespace CyroRex.PrismWpfApp.Modules.PortosLogin.ViewModels;

internal interface ILoginViewModel
{
    /// <summary>
    /// The signed-in user's name; empty while nobody is signed in.
    /// </summary>
    string UserName { get; }

    bool IsUserLoggedIn { get; }

    bool IsAuthenticationInProgress { get; }

    ICredentialsForm CredentialsForm { get; }

    ICommand LoginCommand { get; }

    ICommand LogoutCommand { get; }
}
