using System.ComponentModel;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;

namespace CyroRex.PrismWpfApp.Modules.PortosLogin.ViewModels;

/// <summary>
/// The user name and PIN typed into the login form.
/// </summary>
internal interface ICredentialsForm : INotifyDataErrorInfo
{
    bool IsUserNameProtected { get; }

    bool IsNumericKeyboardVisible { get; }

    string UserName { get; set; }

    string Password { get; set; }

    /// <summary>
    /// False while the form holds no valid credentials.
    /// </summary>
    bool TryGetCredentials(out AuthCredentials credentials);

    void Clear();
}
