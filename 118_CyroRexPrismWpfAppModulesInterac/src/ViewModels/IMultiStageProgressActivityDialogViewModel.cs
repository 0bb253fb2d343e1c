using Prism.Services.Dialogs;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels
{
    /// <summary>
    /// Progress contract with an overall percentage and a separate percentage for the current
    /// stage.
    /// </summary>
    internal interface IMultiStageProgressActivityDialogViewModel : IActivityDialogViewModelBase
    {
        /// <summary>
        /// Gets the overall progress percentage.
        /// </summary>
        double OverallProgressPercentage { get; }

        /// <summary>
        /// Gets a value indicating whether the progress percentage of the current stage is indeterminate.
        /// </summary>
        bool IsCurrentStageIndeterminate { get; }

        /// <summary>
        /// Gets the progress percentage number of the current stage.
        /// </summary>
        double CurrentStageProgressPercentage { get; }
    }

}
