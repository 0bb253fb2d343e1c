/*
 * Settings with nullable flags. The explicit interface members map an unset flag to its false
 * default, so null and false read the same through ILoginModuleSettings.
 */
namespace CyroRex.PrismWpfApp.Modules.PortosLogin;

internal sealed class LoginModuleSettingsDto : ILoginModuleSettings
{
    public const bool DefaultIsUserNameProtected = false;
    public const bool DefaultIsNumericKeyboardVisible = false;

    /// <summary>
    /// Null means the value was not configured.
    /// </summary>
    public bool? IsUserNameProtected { get; set; }

    public bool? IsNumericKeyboardVisible { get; set; }

    bool ILoginModuleSettings.IsUserNameProtected => IsUserNameProtected.GetValueOrDefault(defaultValue: DefaultIsUserNameProtected);

    bool ILoginModuleSettings.IsNumericKeyboardVisible => IsNumericKeyboardVisible.GetValueOrDefault(defaultValue: DefaultIsNumericKeyboardVisible);
}
