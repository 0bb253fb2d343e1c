using Prism.Services.Dialogs;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels
{
    /// <summary>
    /// Single-stage progress contract built on the shared activity contract.
    /// </summary>
    internal interface IProgressActivityDialogViewModel : IActivityDialogViewModelBase
    {
        /// <summary>
        /// Gets the progress percentage.
        /// </summary>
        double ProgressPercentage { get; }
    }
}
