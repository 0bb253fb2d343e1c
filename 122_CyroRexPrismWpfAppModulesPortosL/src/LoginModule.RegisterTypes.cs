using CyroRex.PrismWpfApp.Modules.PortosLogin.MenuItems;
using CyroRex.PrismWpfApp.Modules.PortosLogin.ViewModels;
using CyroRex.PrismWpfApp.Modules.PortosLogin.Views;
using Prism.Ioc;
using Prism.Mvvm;

namespace CyroRex.PrismWpfApp.Modules.PortosLogin;

internal sealed partial class LoginModule
{
    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
        // The login view and the user-info menu item show the same sign-in state.
        containerRegistry.RegisterSingleton<LoginViewModel>();
        containerRegistry.RegisterSingleton<ILoginViewModel>(container => container.Resolve<LoginViewModel>());
        // The name "LoginView" must match the RequestNavigate calls that return to the login
        // screen.
        containerRegistry.RegisterForNavigation<LoginView, LoginViewModel>("LoginView");
        // UserInfoMenuItem gets its view model from the container, which is the same
        // LoginViewModel singleton.
        ViewModelLocationProvider.Register<UserInfoMenuItem, LoginViewModel>();
    }
}
