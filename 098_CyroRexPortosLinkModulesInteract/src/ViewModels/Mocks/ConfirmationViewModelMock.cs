/*
 * Fills a ConfirmationViewModel with fixed sample texts and every button enabled, through a
 * parameterless constructor.
 */
using CyroRex.Portos.Link.Infrastructure.Services;

namespace CyroRex.Portos.Link.Modules.InteractionModule.ViewModels.Mocks
{
    public class ConfirmationViewModelMock : ConfirmationViewModel
    {
        public ConfirmationViewModelMock()
        {
            Title = "Use Google's location service?";
            Message = "Let Google help apps determine location. This means sending anonymous location data to Google, even when no apps are running.";
            PositiveActionName = "Agree";
            NegativeActionName = "Disagree";
            CancelActionName = "Cancel";
            // -1 sets every bit, so each HasFlag check passes and all three buttons are enabled.
            Buttons = (ConfirmationButtons)(-1);
        }
    }
}
