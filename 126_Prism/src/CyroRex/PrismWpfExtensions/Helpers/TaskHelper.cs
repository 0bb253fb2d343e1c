using System;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfExtensions.Helpers
{
    public static class TaskHelper
    {
        /// <summary>
        /// Allows using callback methods as async.
        /// </summary>
        /// <typeparam name="TResult">The type of the t result.</typeparam>
        /// <param name="actionWithCallbackArg">The action with callback arg.</param>
        /// <returns></returns>
        public static Task<TResult> TaskifyCallbackMethod<TResult>(Action<Action<TResult>> actionWithCallbackArg)
        {
            if (actionWithCallbackArg == null)
            {
                throw new ArgumentNullException(nameof(actionWithCallbackArg));
            }

            var tcs = new TaskCompletionSource<TResult>();
            try
            {
                // The task completes only when the callback fires; if the action never calls it,
                // the task stays pending forever.
                actionWithCallbackArg(result =>
                {
                    // A second call of the callback throws, because a completion source can be
                    // completed only once.
                    tcs.SetResult(result);
                });
            }
            catch (OperationCanceledException)
            {
                tcs.SetCanceled();
            }
            catch (Exception e)
            {
                tcs.SetException(e);
            }

            return tcs.Task;
        }
    }
}
