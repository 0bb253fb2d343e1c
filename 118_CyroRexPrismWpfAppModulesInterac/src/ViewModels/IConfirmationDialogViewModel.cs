using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using Prism.Services.Dialogs;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels
{
    /// <summary>
    /// Contract for a dialog that asks the user to confirm, with up to three actions: positive,
    /// negative and cancel.
    /// </summary>
    internal interface IConfirmationDialogViewModel : IDialogAware
    {
        /// <summary>
        /// Gets the message.
        /// </summary>
        string Message { get; }

        /// <summary>
        /// Gets the name of the positive action.
        /// </summary>
        string PositiveActionName { get; }

        /// <summary>
        /// Gets the name of the negative action.
        /// </summary>
        string NegativeActionName { get; }

        /// <summary>
        /// Gets the name of the cancel action.
        /// </summary>
        string CancelActionName { get; }

        /// <summary>
        /// Gets the buttons display.
        /// </summary>
        ConfirmationButtons Buttons { get; }

        /// <summary>
        /// Each action also has its own enabled flag, separate from which buttons are displayed.
        /// </summary>
        bool IsPositiveActionEnabled { get; }

        bool IsNegativeActionEnabled { get; }

        bool IsCancelActionEnabled { get; }
    }
}
