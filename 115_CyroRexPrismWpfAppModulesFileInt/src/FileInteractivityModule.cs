/*
 * A Prism module that registers the file dialog service in the dependency container.
 */
using CyroRex.PrismWpfApp.Modules.FileInteractivity.Abstractions;
using Prism.Ioc;
using Prism.Modularity;

namespace CyroRex.PrismWpfApp.Modules.FileInteractivity;

internal sealed class FileInteractivityModule : IModule
{
    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
        // Singleton registration means every consumer receives one shared service instance.
        containerRegistry.RegisterSingleton<IFileInteractionService, FileInteractionService>();
    }

    public void OnInitialized(IContainerProvider containerProvider) { }
}
