/*
 * Holds the title, message and confirm-button text of a notification dialog, either copied from a
 * NotificationContext or set through the properties.
 */
using CyroRex.Portos.Link.Common.ViewModels;
using CyroRex.Portos.Link.Infrastructure.Services;

namespace CyroRex.Portos.Link.Modules.InteractionModule.ViewModels
{
    public class NotificationViewModel : ViewModelBase
    {
        private string title;
        private string message;
        private string confirmationActionName;

        public NotificationViewModel()
        {
        }

        public NotificationViewModel(NotificationContext context) : this()
        {
            Title = context.Title;
            Message = context.Message;
            // A missing button text falls back to "Ok", so this constructor never leaves the
            // button unlabelled.
            ConfirmationActionName = context.ConfirmationActionName ?? "Ok";
        }

        public string Title
        {
            get { return title; }
            set { SetValue(ref title, value); }
        }

        public string Message
        {
            get { return message; }
            set { SetValue(ref message, value); }
        }

        public string ConfirmationActionName
        {
            get { return confirmationActionName; }
            set { SetValue(ref confirmationActionName, value); }
        }
    }
}
