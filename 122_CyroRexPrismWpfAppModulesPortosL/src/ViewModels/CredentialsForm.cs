using CyroRex.Common.Helpers;
using CyroRex.PrismWpfApp.Core.Mvvm;
using CyroRex.PrismWpfApp.Core.Validation;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
using FluentValidation;

namespace CyroRex.PrismWpfApp.Modules.PortosLogin.ViewModels;

internal sealed class CredentialsForm : ValidatableBindableBase, ICredentialsForm
{
    private string userName = "";
    private string password = "";

    public CredentialsForm(ILoginModuleSettings settings) : base(CredentialsFormValidator.Instance)
    {
        IsUserNameProtected = settings.IsUserNameProtected;
        IsNumericKeyboardVisible = settings.IsNumericKeyboardVisible;
    }

    public bool IsUserNameProtected { get; }

    public bool IsNumericKeyboardVisible { get; }

    public string UserName
    {
        get => userName;
        // Null becomes empty, so validation and Trim never see null.
        set => SetProperty(ref userName, value ?? "");
    }

    public string Password
    {
        get => password;
        set => SetProperty(ref password, value ?? "");
    }

    public bool TryGetCredentials(out AuthCredentials credentials)
    {
        Validate();
        // A blank name is rejected here as well, so credentials are never built from one.
        if (!HasErrors && !string.IsNullOrWhiteSpace(UserName))
        {
            // The name is trimmed and the password is passed as typed. The caller owns the
            // credentials and disposes them.
            credentials = new AuthCredentials(UserName.Trim(), SecureStringHelper.ToSecureString(Password));
            return true;
        }

        // On false the out value is null, despite its non-nullable type.
        credentials = null!;
        return false;
    }

    public void Clear()
    {
        UserName = "";
        Password = "";
    }

    private sealed class CredentialsFormValidator : ValidatorBase<CredentialsForm>
    {
        /// <summary>
        /// The validator holds only rules, so one shared instance serves every form.
        /// </summary>
        public static readonly CredentialsFormValidator Instance = new();

        public CredentialsFormValidator()
        {
            RuleFor(m => m.UserName)
                .NotEmpty()
                .WithMessage("Prosím uveďte meno používateľa.");
        }
    }
}
