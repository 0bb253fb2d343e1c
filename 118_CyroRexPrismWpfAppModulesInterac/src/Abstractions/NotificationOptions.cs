using System;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;

public sealed class NotificationOptions
{
    /// <summary>
    /// A null caption leaves the button text to the dialog; the exception overload turns a null
    /// exception into an empty message.
    /// </summary>
    public NotificationOptions(string title, string message, string? buttonCaption = null)
    {
        Title = title;
        Message = message;
        ConfirmationActionName = buttonCaption;
    }

    /// <summary>
    /// Shows the exception's message.
    /// </summary>
    public NotificationOptions(string title, Exception exception, string? buttonCaption = null)
        : this(title, exception?.Message ?? "", buttonCaption)
    {
    }

    public string Title { get; }

    public string Message { get; }

    public string? ConfirmationActionName { get; }
}
