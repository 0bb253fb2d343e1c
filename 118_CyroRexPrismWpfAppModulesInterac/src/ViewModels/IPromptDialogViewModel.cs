using Prism.Services.Dialogs;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels
{
    /// <summary>
    /// Text prompt; the only prompt contract whose value is settable through the interface.
    /// </summary>
    internal interface IPromptDialogViewModel : IPromptDialogViewModelBase
    {
        /// <summary>
        /// Gets or sets the prompt value.
        /// </summary>
        string Value { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is text composition is masked (password).
        /// </summary>
        bool IsPassword { get; }
    }

}
