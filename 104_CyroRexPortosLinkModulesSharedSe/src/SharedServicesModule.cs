/*
 * A Prism module that, when initialized, registers the menu manager with the Unity container so
 * other code can resolve it through IMenuManager.
 */
using Microsoft.Practices.Unity;
using CyroRex.Portos.Link.Infrastructure.Services;
using CyroRex.Portos.Link.Modules.SharedServicesModule.Services;
using Prism.Modularity;

namespace CyroRex.Portos.Link.Modules.SharedServicesModule
{
    public class SharedServicesModule : IModule
    {
        private readonly IUnityContainer container;
        public SharedServicesModule(IUnityContainer container)
        {
            this.container = container;
        }

        public void Initialize()
        {
            // With ContainerControlledLifetimeManager the container creates one MenuManager and
            // returns it on every resolve, so all consumers share the same menu list.
            container.RegisterType<IMenuManager, MenuManager>(new ContainerControlledLifetimeManager());
        }
    }
}
