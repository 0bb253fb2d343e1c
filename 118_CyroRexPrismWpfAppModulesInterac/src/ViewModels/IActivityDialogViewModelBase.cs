using Prism.Services.Dialogs;
using System.Threading;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels
{
    /// <summary>
    /// Shared contract for dialogs that show an ongoing activity and may let the user stop it.
    /// </summary>
    internal interface IActivityDialogViewModelBase : IDialogAware
    {
        /// <summary>
        /// Gets the name of the action triggered when the user clicks on the cancel button.
        /// </summary>
        string CancelActionName { get; }

        /// <summary>
        /// Gets the message.
        /// </summary>
        string Message { get; }

        /// <summary>
        /// Gets the cancellation token source.
        /// </summary>
        CancellationTokenSource CancellationTokenSource { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is cancellable.
        /// </summary>
        bool IsCancellable { get; }
    }
}
