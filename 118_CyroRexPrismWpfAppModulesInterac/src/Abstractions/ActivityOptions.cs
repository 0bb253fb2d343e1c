using System.Threading;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;

/// <summary>
/// Options of an activity dialog; with a token source the dialog offers cancelling the activity.
/// </summary>
public sealed class ActivityOptions
{
    public ActivityOptions(string message, CancellationTokenSource? cancellationTokenSource = null, string? cancelActionName = null)
    {
        Message = message;
        CancellationTokenSource = cancellationTokenSource;
        CancelActionName = cancelActionName;
    }

    public string Message { get; }

    public CancellationTokenSource? CancellationTokenSource { get; }

    public string? CancelActionName { get; }
}
