/*
 * Cancels a token source and reports, instead of throwing, when it was already disposed.
 */
namespace CyroRex.Expose.Net;

public static class HttpApiClientCancellationTokenSourceExtensions
{
    public static bool TryCancel(this CancellationTokenSource self)
    {
        try
        {
            self.Cancel();
            return true;
        }
        catch (ObjectDisposedException)
        {
            // A disposed source yields false, so the caller can treat it as nothing left to
            // cancel.
            return false;
        }
    }
}
