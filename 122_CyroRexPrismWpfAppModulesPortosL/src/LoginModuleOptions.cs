/*
 * Options for startup navigation, the title and the logo view type.
 */
namespace CyroRex.PrismWpfApp.Modules.PortosLogin;

public sealed class LoginModuleOptions
{
    public bool NavigateToLoginViewAfterInitialized { get; set; }
    public string Title { get; set; } = "";
    public Type? LogoType { get; set; }
}
