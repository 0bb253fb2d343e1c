using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using System.Threading;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels.Mocks;

internal class ProgressActivityDialogViewModelMock : DialogAwareMock, IProgressActivityDialogViewModel
{
    public ProgressActivityDialogViewModelMock()
    {
        CancelActionName = "Cancel";
        Message = "Download in progress..";
        IsCancellable = true;
        // A constant value set once in the constructor, so the reported progress never moves.
        ProgressPercentage = 66.0;
    }

    public string CancelActionName { get; }

    public string Message { get; }

    public CancellationTokenSource CancellationTokenSource { get; }

    public bool IsCancellable { get; }

    public double ProgressPercentage { get; }
}
