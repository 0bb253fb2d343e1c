using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels.Mocks;

internal class ConfirmationDialogViewModelMock : DialogAwareMock, IConfirmationDialogViewModel
{
    public ConfirmationDialogViewModelMock()
    {
        Title = "Use Google's location service?";
        Message = "Let Google help apps determine location. This means sending anonymous location data to Google, even when no apps are running.";
        PositiveActionName = "Agree";
        NegativeActionName = "Disagree";
        CancelActionName = "Cancel";
        // ConfirmationButtons.All matches the three captions assigned above.
        Buttons = ConfirmationButtons.All;
    }

    public string Message { get; }

    public string PositiveActionName { get; }

    public string NegativeActionName { get; }

    public string CancelActionName { get; }

    public ConfirmationButtons Buttons { get; }

    public bool IsPositiveActionEnabled => true;

    public bool IsNegativeActionEnabled => true;

    public bool IsCancelActionEnabled => true;
}
