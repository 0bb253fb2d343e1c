/*
 * Holds the state shared by the prompt dialogs: the message, the text around the value, and the
 * confirm and cancel captions, all copied from PromptOptionsBase when the dialog opens. The two
 * subclasses call base.OnDialogOpened first, then read their own option type from the same
 * parameters and add the value and its validation. The optional validator goes straight through to
 * DialogViewModelBase.
 */
using CyroRex.PrismWpfApp.Core.Dialogs;
using CyroRex.PrismWpfApp.Core.Validation;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using CyroRex.PrismWpfApp.Modules.Interactivity.Resources;
using Prism.Services.Dialogs;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels;

internal abstract class PromptDialogViewModelBase : DialogViewModelBase
{
    private string valuePrefix;
    private string valuePostfix;
    private string message;
    private string confirmationActionName;
    private string cancelActionName;

    /// <summary>
    /// Before any open, the captions hold the default resource texts and the message is empty; the
    /// prefix and postfix stay null.
    /// </summary>
    public PromptDialogViewModelBase(IValidator validator = null) : base(validator)
    {
        message = "";
        confirmationActionName = UIMessages.DefaultConfirmationActionName;
        cancelActionName = UIMessages.DefaultCancelActionName;
    }

    public string ValuePrefix
    {
        get => valuePrefix;
        private set => SetProperty(ref valuePrefix, value);
    }

    public string ValuePostfix
    {
        get => valuePostfix;
        private set => SetProperty(ref valuePostfix, value);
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

    public string CancelActionName
    {
        get => cancelActionName;
        private set => SetProperty(ref cancelActionName, value);
    }

    public override void OnDialogOpened(IDialogParameters parameters)
    {
        base.OnDialogOpened(parameters);

        var options = parameters.GetOptions<PromptOptionsBase>();

        // Title, message, prefix and postfix are copied as given, including null.
        Title = options.Title;
        Message = options.Message;
        ValuePrefix = options.ValuePrefix;
        ValuePostfix = options.ValuePostfix;
        // A null, empty or whitespace confirmation caption falls back to the default positive
        // action text.
        ConfirmationActionName = !string.IsNullOrWhiteSpace(options.ConfirmationActionName)
            ? options.ConfirmationActionName
            : UIMessages.DefaultPositiveActionName;
        // The cancel caption follows the same rule; for example, " " becomes the default cancel
        // text.
        CancelActionName = !string.IsNullOrWhiteSpace(options.CancelActionName)
            ? options.CancelActionName
            : UIMessages.DefaultCancelActionName;
    }
}
