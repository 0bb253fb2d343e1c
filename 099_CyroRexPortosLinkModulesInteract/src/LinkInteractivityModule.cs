/*
 * Prism module for the interactivity dialogs.
 */
using CyroRex.Portos.Link.Business.Services.Interactivity;
using CyroRex.Portos.Link.Modules.Interactivity.Dialogs.BatchResult;
using CyroRex.Portos.Link.Modules.Interactivity.Dialogs.BatchResult.Mocks;
using CyroRex.Portos.Link.Modules.Interactivity.Dialogs.PluSelect;
using CyroRex.Portos.Link.Modules.Interactivity.Dialogs.PluSelect.Mocks;
using CyroRex.Portos.Link.Modules.Interactivity.Services;
using Prism.Ioc;
using Prism.Modularity;

namespace CyroRex.Portos.Link.Modules.Interactivity;

public sealed partial class LinkInteractivityModule : IModule
{
    /// <summary>
    /// Empty: no work runs when Prism calls this after the container has been built.
    /// </summary>
    public void OnInitialized(IContainerProvider containerProvider)
    {
    }
}
