namespace CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;

public sealed class ConfirmationOptions
{
    /// <summary>
    /// Null captions leave the button text to the dialog; confirmButton fills PositiveActionName,
    /// negativeButton NegativeActionName and cancelButton CancelActionName.
    /// </summary>
    public ConfirmationOptions(
        string title,
        string message,
        ConfirmationButtons buttons = ConfirmationButtons.YesCancel,
        string? confirmButton = null,
        string? negativeButton = null,
        string? cancelButton = null)
    {
        Title = title;
        Message = message;
        Buttons = buttons;
        PositiveActionName = confirmButton;
        NegativeActionName = negativeButton;
        CancelActionName = cancelButton;
    }

    public string Title { get; }

    public string Message { get; }

    public ConfirmationButtons Buttons { get; }

    public string? PositiveActionName { get; }

    public string? NegativeActionName { get; }

    public string? CancelActionName { get; }
}
