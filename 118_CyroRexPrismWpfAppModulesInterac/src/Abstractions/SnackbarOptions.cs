using System;
using System.Diagnostics;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;

/// <summary>
/// A snackbar message, with an optional action button.
/// </summary>
public sealed class SnackbarOptions
{
    public SnackbarOptions(string message, SnackbarAction? action = null)
    {
        Message = message;
        Action = action;
    }

    public string Message { get; }

    public SnackbarAction? Action { get; }

    /// <summary>
    /// A message whose action opens the file or folder in the shell.
    /// </summary>
    public static SnackbarOptions WithFileOpenAction(string message, string fileOrDirectoryPath, string actionTitle)
        => new(message, new SnackbarAction(actionTitle, () => Process.Start(new ProcessStartInfo(fileOrDirectoryPath) { UseShellExecute = true })));
}

public sealed class SnackbarAction
{
    public SnackbarAction(string title, Action handler)
    {
        Title = title;
        Handler = handler ?? throw new ArgumentNullException(nameof(handler));
    }

    public string Title { get; }

    public Action Handler { get; }
}
