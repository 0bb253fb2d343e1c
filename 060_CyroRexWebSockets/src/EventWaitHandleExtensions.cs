/*
 * Signals an event handle without throwing if it is already closed or disposed; it returns false
 * in those cases and true after a successful Set.
 */
namespace CyroRex.WebSockets;

internal static class EventWaitHandleExtensions
{
    public static bool TrySet(this EventWaitHandle self)
    {
        if (self.SafeWaitHandle.IsClosed)
        {
            return false;
        }
        try
        {
            _ = self.Set();
            return true;
        }
        catch (ObjectDisposedException)
        {
            return false;
        }
    }
}
