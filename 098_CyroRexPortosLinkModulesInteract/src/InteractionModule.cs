/*
 * A Prism module that registers the interaction service and the file-dialog service in the Unity
 * container it receives through its constructor. It does this when the module is initialized.
 */
using Microsoft.Practices.Unity;
using CyroRex.Portos.Link.Infrastructure.Services;
using CyroRex.Portos.Link.Modules.InteractionModule.Services;
using Prism.Modularity;

namespace CyroRex.Portos.Link.Modules.InteractionModule
{
    public class InteractionModule : IModule
    {
        private readonly IUnityContainer container;

        public InteractionModule(IUnityContainer container)
        {
            this.container = container;
        }

        public void Initialize()
        {
            RegisterServices();
        }

        private void RegisterServices()
        {
            // ContainerControlledLifetimeManager makes each interface resolve to one shared
            // instance per container, so every consumer gets the same service object.
            container.RegisterType<IInteractionService, InteractionService>(new ContainerControlledLifetimeManager());
            container.RegisterType<IFileInteractionService, FileInteractionService>(new ContainerControlledLifetimeManager());
        }
    }
}
