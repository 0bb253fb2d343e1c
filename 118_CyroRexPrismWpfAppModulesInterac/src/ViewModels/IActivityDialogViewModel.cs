namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels
{
    /// <summary>
    /// The activity dialog with a text message only.
    /// </summary>
    internal interface IActivityDialogViewModel : IActivityDialogViewModelBase
    {
    }
}
