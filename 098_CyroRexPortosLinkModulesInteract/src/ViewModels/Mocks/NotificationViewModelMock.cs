/*
 * Fills a NotificationViewModel with a fixed sample title, message and button text, through a
 * parameterless constructor.
 */
using CyroRex.Portos.Link.Common.ViewModels;

namespace CyroRex.Portos.Link.Modules.InteractionModule.ViewModels.Mocks
{
    public class NotificationViewModelMock : NotificationViewModel
    {
        public NotificationViewModelMock()
        {
            Title = "Use Google's location service?";
            Message = "Let Google help apps determine location. This means sending anonymous location data to Google, even when no apps are running.";
            ConfirmationActionName = "Okay";
        }
    }
}
