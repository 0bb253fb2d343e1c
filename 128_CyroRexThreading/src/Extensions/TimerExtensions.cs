/*
 * Adds a Cancel extension method that stops a System.Threading.Timer from firing again.
 */
using System.Threading;

namespace CyroRex.Threading.Extensions
{
    public static class TimerExtensions
    {
        public static void Cancel(this Timer self)
        {
            // An infinite due time and period stop future callbacks but do not dispose the timer.
            self.Change(Timeout.Infinite, Timeout.Infinite);
        }
    }
}
