/*
 * Credentials form with fixed behavior. It shows the numeric keyboard, keeps the user name
 * editable, never yields credentials and clears nothing.
 */
using FluentValidation;
using CyroRex.PrismWpfApp.Core.Mvvm;
using CyroRex.PrismWpfApp.Core.Validation;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;

namespace CyroRex.PrismWpfApp.Modules.PortosLogin.ViewModels.Mocks;

internal sealed class CredentialsFormMock : ValidatableBindableBase, ICredentialsForm
{
    public CredentialsFormMock() : base(null)
    {
    }

    public bool IsUserNameProtected => false;
    public bool IsNumericKeyboardVisible => true;

    public string UserName { get; set; } = "";
    public string Password { get; set; } = "";

    public bool TryGetCredentials(out AuthCredentials credentials)
    {
        // Credentials is null here, so callers must check the false result first.
        credentials = null!;

        return false;
    }

    public void Clear()
    {
    }
}
