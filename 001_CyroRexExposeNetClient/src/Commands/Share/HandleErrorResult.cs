/*
 * Describes the outcome of error handling: whether the error was handled, which exception to
 * surface, and whether to restart, reconnect or force a reconnect. Instances come only from the
 * Handled and Unhandled factories, and Unhandled always clears all three recovery flags.
 */
using CommunityToolkit.Diagnostics;

namespace CyroRex.Expose.Net.Client.Commands.Share;

public class HandleErrorResult
{
    private HandleErrorResult(bool isHandled, Exception originalException, Exception? exception = null, bool restart = false, bool reconnect = false, bool forceReconnect = false)
    {
        // Guard throws when originalException is null, so every result has one.
        Guard.IsNotNull(originalException);
        IsHandled = isHandled;
        OriginalException = originalException;
        // When no replacement is given, Exception equals OriginalException, so callers can read
        // Exception without a null check.
        Exception = exception ?? originalException;
        Restart = restart;
        Reconnect = reconnect;
        ForceReconnect = forceReconnect;
    }

    public bool IsHandled { get; }

    public bool Restart { get; }

    public bool Reconnect { get; }

    public bool ForceReconnect { get; }

    public Exception OriginalException { get; }

    public Exception Exception { get; }

    public static HandleErrorResult Handled(Exception originalException, Exception? exception = null, bool restart = false, bool reconnect = false, bool forceReconnect = false)
    {
        return new(true, originalException, exception, restart, reconnect, forceReconnect);
    }

    public static HandleErrorResult Unhandled(Exception originalException, Exception? exception = null)
    {
        return new(false, originalException, exception, false, false, false);
    }
}
