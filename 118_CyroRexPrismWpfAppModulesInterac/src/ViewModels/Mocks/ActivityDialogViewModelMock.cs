using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using Prism.Services.Dialogs;
using System.Threading;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels.Mocks;

internal class ActivityDialogViewModelMock : DialogAwareMock, IActivityDialogViewModel
{
    public string CancelActionName { get; } = "Zrušiť";

    public string Message { get; } = "Please wait.";

    public CancellationTokenSource CancellationTokenSource { get; }

    public bool IsCancellable => true;

    /// <summary>
    /// Has an empty body, so calling it neither closes anything nor raises RequestClose.
    /// </summary>
    public void Close(ButtonResult? buttonResult = ButtonResult.None)
    {
    }

    public void OnDialogInitialized(ActivityOptions context)
    {
    }
}
