/*
 * Backs the notification dialog, which shows a message with one confirmation button. Title,
 * message and caption are copied from NotificationOptions when the dialog opens. The caption falls
 * back to the default resource text when the option is null, empty or whitespace.
 */
using CyroRex.PrismWpfApp.Core.Dialogs;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using CyroRex.PrismWpfApp.Modules.Interactivity.Resources;
using Prism.Services.Dialogs;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels;

internal sealed class NotificationDialogViewModel : DialogViewModelBase,
    INotificationDialogViewModel
{
    private string message;
    private string confirmationActionName;

    /// <summary>
    /// The base receives an empty title and a null validator; nothing on this dialog is user input.
    /// </summary>
    public NotificationDialogViewModel() : base("", validator: null)
    {
        message = "";
        confirmationActionName = UIMessages.DefaultConfirmationActionName;
    }

    public string Message
    {
        get => message;
        private set => SetProperty(ref message, value);
    }

    public string ConfirmationActionName
    {
        get => confirmationActionName;
        private set => SetProperty(ref confirmationActionName, value);
    }

    public override void OnDialogOpened(IDialogParameters parameters)
    {
        base.OnDialogOpened(parameters);

        var options = parameters.GetOptions<NotificationOptions>();

        Title = options.Title;
        Message = options.Message;
        // For example, a caption of "  " yields the default resource text, while "Got it" is used
        // as given.
        ConfirmationActionName = !string.IsNullOrWhiteSpace(options.ConfirmationActionName)
            ? options.ConfirmationActionName
            : UIMessages.DefaultConfirmationActionName;
    }
}
