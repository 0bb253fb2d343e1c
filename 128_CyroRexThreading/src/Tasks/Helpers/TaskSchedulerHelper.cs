using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Threading.Tasks.Helpers
{
    /// <summary>
    /// Picks the scheduler for continuations from the calling thread's synchronization context.
    /// </summary>
    public static class TaskSchedulerHelper
    {
        /// <summary>
        /// The scheduler of the current synchronization context (a UI thread), else the default one.
        /// </summary>
        public static TaskScheduler FromCurrentSynchronizationContextOrDefault()
            => SynchronizationContext.Current != null
                ? TaskScheduler.FromCurrentSynchronizationContext()
                : TaskScheduler.Default;

        /// <summary>
        /// True when the calling thread has no synchronization context, i.e. it is not a UI thread.
        /// </summary>
        public static bool IsRunningOnBackgroundThread() => SynchronizationContext.Current == null;
    }
}
