using CyroRex.PrismWpfApp.Core.Dialogs;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using CyroRex.PrismWpfApp.Modules.Interactivity.Services;
using CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels;
using CyroRex.PrismWpfApp.Modules.Interactivity.Views;
using Microsoft.Xaml.Behaviors;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Services.Dialogs;

namespace CyroRex.PrismWpfApp.Modules.Interactivity;

/// <summary>
/// Registers the interaction service, the dialog service it shows its dialogs with, and the dialogs.
/// </summary>
internal sealed class InteractivityModule : IModule
{
    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
        // One DialogServiceEx instance serves both as itself and as Prism's IDialogService, so
        // every dialog goes through it.
        containerRegistry.RegisterSingleton<DialogServiceEx>();
        containerRegistry.RegisterSingleton<IDialogService>(container => container.Resolve<DialogServiceEx>());
        // Every dialog opens in this window type, which informs its owner when the dialog opens
        // and closes.
        containerRegistry.RegisterDialogWindow<DialogHostOwnerAwareDialogWindow>();
        containerRegistry.RegisterSingleton<IInteractionService, InteractionService>();

        // Each dialog is registered under its view's type name; it must be shown by that same
        // name.
        containerRegistry.RegisterDialog<ActivityDialogView, ActivityDialogViewModel>(nameof(ActivityDialogView));
        containerRegistry.RegisterDialog<ProgressActivityDialogView, ProgressActivityDialogViewModel>(nameof(ProgressActivityDialogView));
        containerRegistry.RegisterDialog<MultiStageProgressActivityDialogView, MultiStageProgressActivityDialogViewModel>(nameof(MultiStageProgressActivityDialogView));
        containerRegistry.RegisterDialog<ConfirmationDialogView, ConfirmationDialogViewModel>(nameof(ConfirmationDialogView));
        containerRegistry.RegisterDialog<NotificationDialogView, NotificationDialogViewModel>(nameof(NotificationDialogView));
        containerRegistry.RegisterDialog<SelectionDialogView, SelectionDialogViewModel>(nameof(SelectionDialogView));
        containerRegistry.RegisterDialog<MultiSelectionDialogView, MultiSelectionDialogViewModel>(nameof(MultiSelectionDialogView));
        containerRegistry.RegisterDialog<PromptDialogView, PromptDialogViewModel>(nameof(PromptDialogView));
        containerRegistry.RegisterDialog<NumericPromptDialogView, NumericPromptDialogViewModel>(nameof(NumericPromptDialogView));
    }

    /// <summary>
    /// Nothing to start here; the module only registers types.
    /// </summary>
    public void OnInitialized(IContainerProvider containerProvider)
    {
    }

    /// <summary>
    /// The dialog window that tells its owner (the main window) when it opens and closes.
    /// </summary>
    internal sealed class DialogHostOwnerAwareDialogWindow : DialogWindow
    {
        public DialogHostOwnerAwareDialogWindow()
        {
            // Attached in the constructor so the behavior is in place before the window is shown.
            Interaction.GetBehaviors(this).Add(new NotifyDialogHostOwnerBehavior());
        }
    }
}
