/*
 * Mutable value type describing a confirmation prompt: title, message, labels for the positive,
 * negative and cancel actions, and a ConfirmationButtons flag set.
 */
namespace CyroRex.Portos.Link.Infrastructure.Services
{
    public struct ConfirmationContext
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public string PositiveActionName { get; set; }

        public string NegativeActionName { get; set; }

        public string CancelActionName { get; set; }

        public ConfirmationButtons Buttons { get; set; }
    }
}
