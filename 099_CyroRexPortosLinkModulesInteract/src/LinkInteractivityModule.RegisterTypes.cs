using CyroRex.Portos.Link.Business.Services.Interactivity;
using CyroRex.Portos.Link.Modules.Interactivity.Dialogs.BatchResult;
using CyroRex.Portos.Link.Modules.Interactivity.Dialogs.PluSelect;
using CyroRex.Portos.Link.Modules.Interactivity.Services;
using Prism.Ioc;

namespace CyroRex.Portos.Link.Modules.Interactivity;

public sealed partial class LinkInteractivityModule
{
    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
        // One service for all callers: it shows one Link dialog at a time.
        containerRegistry.RegisterSingleton<ILinkInteractionService, LinkInteractionService>();
        // The names are the ones the service opens the dialogs by.
        containerRegistry.RegisterDialog<BatchResultDialogView, BatchResultDialogViewModel>(nameof(BatchResultDialogView));
        containerRegistry.RegisterDialog<PluSelectDialog, PluSelectDialogViewModel>(nameof(PluSelectDialog));
    }
}
