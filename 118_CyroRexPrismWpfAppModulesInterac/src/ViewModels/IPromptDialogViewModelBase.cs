using Prism.Services.Dialogs;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels
{
    /// <summary>
    /// Members common to the text and numeric prompts: message, the two action names, and text
    /// shown before and after the value.
    /// </summary>
    internal interface IPromptDialogViewModelBase : IDialogAware
    {
        /// <summary>
        /// Gets the value prefix.
        /// </summary>
        string ValuePrefix { get; }

        /// <summary>
        /// Gets the value postfix.
        /// </summary>
        string ValuePostfix { get; }

        /// <summary>
        /// Gets the message.
        /// </summary>
        string Message { get; }

        /// <summary>
        /// Gets the name of the confirmation action.
        /// </summary>
        string ConfirmationActionName { get; }

        /// <summary>
        /// Gets the name of the cancel action.
        /// </summary>
        string CancelActionName { get; }
    }

}
