/*
 * Initializes the Prism module. It puts the settings view and the user info menu item into their
 * regions and adds an optional logo view to the login form brand region. It can also navigate the
 * content region to LoginView. The static Options must be set before Prism initializes the module.
 */
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace CyroRex.PrismWpfApp.Modules.PortosLogin;

internal sealed partial class LoginModule : IModule
{
    public static LoginModuleOptions Options { get; set; } = new();

    public void OnInitialized(IContainerProvider containerProvider)
    {
        var regionManager = containerProvider.Resolve<IRegionManager>();

        _ = regionManager
            .RegisterViewWithRegion("AppModuleSettingsRegion", typeof(Configuration.Views.LoginModuleSettingsView))
            .RegisterViewWithRegion(regionName: "AppToolBarRegion", typeof(MenuItems.UserInfoMenuItem));

        // Skipped when LogoType is null.
        if (Options.LogoType is Type logoType)
        {
            _ = regionManager.RegisterViewWithRegion(regionName: "LoginFormBrandRegion", logoType);
        }

        if (Options.NavigateToLoginViewAfterInitialized)
        {
            containerProvider.Resolve<IRegionManager>()
                .RequestNavigate(regionName: "ContentRegion", "LoginView");
        }
    }
}
