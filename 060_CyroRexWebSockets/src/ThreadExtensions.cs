/*
 * Joins a thread, but returns at once if the thread was never started.
 */
namespace CyroRex.WebSockets;

internal static class ThreadExtensions
{
    public static void TryJoin(this Thread self)
    {
        if ((self.ThreadState & ThreadState.Unstarted) != 0)
        {
            return;
        }
        self.Join();
    }
}
