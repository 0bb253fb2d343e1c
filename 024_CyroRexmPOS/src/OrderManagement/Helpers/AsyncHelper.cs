/*
 * Runs an async delegate to completion on the calling thread. The delegate is started on the
 * default thread-pool scheduler, its inner task is unwrapped, and the caller blocks on the
 * awaiter, so any failure is rethrown as its original exception rather than an AggregateException.
 */
namespace CyroRex.mPOS.OrderManagement.Helpers
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    internal static class AsyncHelper
    {
        private static readonly TaskFactory taskFactory = new TaskFactory(
            CancellationToken.None,
            TaskCreationOptions.None,
            TaskContinuationOptions.None,
            TaskScheduler.Default);

        public static void RunSync(Func<Task> task)
        {
            taskFactory.StartNew(task).Unwrap().GetAwaiter().GetResult();
        }

        public static TResult RunSync<TResult>(Func<Task<TResult>> task)
        {
            return taskFactory.StartNew(task).Unwrap().GetAwaiter().GetResult();
        }
    }
}
