using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using Prism.Services.Dialogs;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels
{
    /// <summary>
    /// Contract for a message dialog that has a single acknowledging action.
    /// </summary>
    internal interface INotificationDialogViewModel : IDialogAware
    {
        /// <summary>
        /// Gets the message.
        /// </summary>
        string Message { get; }

        /// <summary>
        /// Gets the name of the confirmation action.
        /// </summary>
        string ConfirmationActionName { get; }
    }
}
