/*
 * Sets an event wait handle without throwing when the handle is already closed or disposed,
 * returning false instead.
 */
namespace CyroRex.Expose.Net.Client;

internal static class EventWaitHandleExtensions
{
    public static bool TrySet(this EventWaitHandle self)
    {
        if (self.SafeWaitHandle.IsClosed)
        {
            return false;
        }

        // The IsClosed check can race with disposal on another thread, so Set can still throw
        // ObjectDisposedException.
        try
        {
            self.Set();
            return true;
        }
        catch (ObjectDisposedException)
        {
            return false;
        }
    }
}
