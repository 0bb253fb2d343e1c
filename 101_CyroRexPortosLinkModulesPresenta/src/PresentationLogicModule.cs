/*
 * When Prism initializes this module, it registers the login, menu and main view models with the
 * Unity container, binding each to its interface.
 */
using Microsoft.Practices.Unity;
using CyroRex.Portos.Link.Infrastructure.ViewModels;
using CyroRex.Portos.Link.Modules.PresentationLogic.ViewModels;
using Prism.Modularity;

namespace CyroRex.Portos.Link.Modules.PresentationLogic
{
    public class PresentationLogicModule : IModule
    {
        private readonly IUnityContainer container;

        public PresentationLogicModule(IUnityContainer container)
        {
            this.container = container;
        }

        public void Initialize()
        {
            // Each registration is a container-controlled singleton, so MainViewModel and any
            // other resolver share one login and one menu instance, including the signed-in user.
            container.RegisterType<ILoginViewModel, LoginViewModel>(new ContainerControlledLifetimeManager());
            container.RegisterType<IMenuViewModel, MenuViewModel>(new ContainerControlledLifetimeManager());
            container.RegisterType<IMainViewModel, MainViewModel>(new ContainerControlledLifetimeManager());
        }
    }
}
