namespace CyroRex.PrismWpfApp.Modules.PortosLogin;

/// <summary>
/// The "Modules:Login" settings.
/// </summary>
internal interface ILoginModuleSettings
{
    /// <summary>
    /// The user name is typed like a password.
    /// </summary>
    bool IsUserNameProtected { get; }

    /// <summary>
    /// The login form shows a numeric keyboard for the PIN.
    /// </summary>
    bool IsNumericKeyboardVisible { get; }
}
