using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using Prism.Services.Dialogs;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels
{
    /// <summary>
    /// Contract for a dialog in which the user picks several options, optionally within count
    /// bounds and in a chosen order.
    /// </summary>
    internal interface IMultiSelectionDialogViewModel : IDialogAware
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
        /// Gets the maximum selected options count.
        /// </summary>
        int? MaxSelectedOptionsCount { get; }

        /// <summary>
        /// Gets the minimum selected options count.
        /// </summary>
        int MinSelectedOptionsCount { get; }

        /// <summary>
        /// Gets the options.
        /// </summary>
        IList<SelectOption> Options { get; }

        /// <summary>
        /// Gets the selected items.
        /// </summary>
        ObservableCollection<SelectOption> SelectedItems { get; }

        /// <summary>
        /// Gets a value indicating whether options re-ordering is enabled.
        /// </summary>
        bool IsReorderEnabled { get; }

        /// <summary>
        /// Only meaningful when IsReorderEnabled is true, since these commands change the order of
        /// the items.
        /// </summary>
        ICommand MoveItemUpCommand { get; }

        ICommand MoveItemDownCommand { get; }
    }
}
