using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using Prism.Services.Dialogs;
using System.Collections.Generic;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels
{
    /// <summary>
    /// Contract for a dialog in which the user picks exactly one option from a list.
    /// </summary>
    internal interface ISelectionDialogViewModel : IDialogAware
    {
        /// <summary>
        /// Gets the name of the confirmation action.
        /// </summary>
        string ConfirmationActionName { get; }

        /// <summary>
        /// Gets the name of the cancel action.
        /// </summary>
        string CancelActionName { get; }

        /// <summary>
        /// Gets the options.
        /// </summary>
        IList<SelectOption> Options { get; }

        /// <summary>
        /// The selected item.
        /// </summary>
        SelectOption SelectedItem { get; }

    }
}
