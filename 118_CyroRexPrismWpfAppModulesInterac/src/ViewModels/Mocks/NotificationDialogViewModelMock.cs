using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels.Mocks;

/// <summary>
/// Design-time data for the one-button notice.
/// </summary>
internal class NotificationDialogViewModelMock : DialogAwareMock, INotificationDialogViewModel
{
    public NotificationDialogViewModelMock()
    {
        Title = "Google's location service is not running";
        Message = "Let Google help apps determine location. This means sending anonymous location data to Google, even when no apps are running.";
        ConfirmationActionName = "Okay";
    }

    public string Message { get; }

    public string ConfirmationActionName { get; }
}
