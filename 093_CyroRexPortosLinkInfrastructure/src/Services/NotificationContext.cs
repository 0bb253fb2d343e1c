/*
 * Mutable value type for a notification: its title, message and confirm action label.
 */
namespace CyroRex.Portos.Link.Infrastructure.Services
{
    public struct NotificationContext
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public string ConfirmationActionName { get; set; }
    }
}
