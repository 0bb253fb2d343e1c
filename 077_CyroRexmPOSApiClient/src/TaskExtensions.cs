/*
 * TaskContinuationOptions.None sets no condition, so the continuation runs whether the task
 * completed, faulted or was cancelled, and its result becomes the returned task's result.
 */
namespace CyroRex.mPOS.ApiClient
{
    using System;
    using System.Threading.Tasks;

    internal static class TaskExtensions
    {
        #region Methods

        public static Task<TResult> ContinueAnywayWith<TResult>(this Task self, Func<Task, TResult> continuationAction)
        {
            return self.ContinueWith(continuationAction, TaskContinuationOptions.None);
        }

        #endregion
    }
}
