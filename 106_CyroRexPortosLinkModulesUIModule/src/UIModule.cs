/*
 * A Prism module that, on Initialize, registers three views in the Unity container under string
 * names and then navigates the toolbar and content regions to two of them. Registration must come
 * first, because RequestNavigate looks up the target view by that same name.
 */
using Microsoft.Practices.Unity;
using Prism.Regions;
using CyroRex.Portos.Link.Modules.UIModule.Views;
using Prism.Modularity;

namespace CyroRex.Portos.Link.Modules.UIModule
{
    public class UIModule : IModule
    {
        private readonly IUnityContainer container;
        private readonly IRegionManager regionManager;

        public UIModule(IUnityContainer container, IRegionManager regionManager)
        {
            this.container = container;
            this.regionManager = regionManager;
        }

        public void Initialize()
        {
            RegisterViews();
            InitializeRegions();
        }

        public void RegisterViews()
        {
            // ContainerControlledLifetimeManager makes each name resolve to one shared instance,
            // so returning to a view reuses the same object.
            container.RegisterType<object, LoginView>("LoginView", new ContainerControlledLifetimeManager());
            container.RegisterType<object, MenuView>("MenuView", new ContainerControlledLifetimeManager());
            container.RegisterType<object, ToolbarView>("ToolbarView", new ContainerControlledLifetimeManager());
        }

        public void InitializeRegions()
        {
            regionManager.RequestNavigate("ToolbarRegion", "ToolbarView");
            // The content region starts on the login view. MenuView is registered but is not
            // navigated to here.
            regionManager.RequestNavigate("ContentRegion", "LoginView");
        }
    }
}
