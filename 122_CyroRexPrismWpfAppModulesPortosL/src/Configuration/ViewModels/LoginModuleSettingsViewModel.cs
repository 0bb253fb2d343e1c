using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.PrismWpfApp.Shared.AppSettings;

namespace CyroRex.PrismWpfApp.Modules.PortosLogin.Configuration.ViewModels;

/// <summary>
/// The login form's settings: whether the user name is typed like a password and whether the
/// numeric keyboard is shown.
/// </summary>
internal sealed class LoginModuleSettingsViewModel : AppSettingsSectionForm
{
    private bool isUserNameProtected;
    private bool isNumericKeyboardVisible;

    public bool IsUserNameProtected
    {
        get => isUserNameProtected;
        // The form is marked dirty only when the value actually changes, and that includes changes
        // made by Prefill and ResetToFactorySettings.
        set => SetProperty(ref isUserNameProtected, value, MarkAsDirty);
    }

    public bool IsNumericKeyboardVisible
    {
        get => isNumericKeyboardVisible;
        set => SetProperty(ref isNumericKeyboardVisible, value, MarkAsDirty);
    }

    public override string SectionTitle => "Prihlásenie";

    public override void Prefill(IReadOnlyAppSettings appSettings)
    {
        if (appSettings is null)
        {
            throw new ArgumentNullException(nameof(appSettings));
        }

        Prefill(appSettings.GetModuleSettings());
    }

    /// <summary>
    /// Factory values are those of a new LoginModuleSettingsDto.
    /// </summary>
    public override void ResetToFactorySettings() => Prefill(new LoginModuleSettingsDto());

    private void Prefill(ILoginModuleSettings settings)
    {
        IsUserNameProtected = settings.IsUserNameProtected;
        IsNumericKeyboardVisible = settings.IsNumericKeyboardVisible;
    }

    public override void BindTo(IAppSettingsPatch patch)
    {
        if (patch is null)
        {
            throw new ArgumentNullException(nameof(patch));
        }

        // The whole Login section is replaced when saved. Any setting not written here is dropped
        // from the file.
        patch.ReplaceModuleSettings("Login", new LoginModuleSettingsDto
        {
            IsUserNameProtected = IsUserNameProtected,
            IsNumericKeyboardVisible = IsNumericKeyboardVisible,
        });
    }
}
