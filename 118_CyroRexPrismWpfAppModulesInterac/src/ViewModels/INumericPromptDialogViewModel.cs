/*
 * Numeric prompt view model: the shared prompt labels and message, plus the entered value held as
 * a BindableNumber.
 */
using CyroRex.PrismWpfApp.Core.Mvvm;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels
{
    internal interface INumericPromptDialogViewModel : IPromptDialogViewModelBase
    {
        /// <summary>
        /// Gets the value.
        /// </summary>
        BindableNumber Value { get; }
    }

}
