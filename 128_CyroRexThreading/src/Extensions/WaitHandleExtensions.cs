using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Threading.Extensions
{
    public static class WaitHandleExtensions
    {
        /// <summary>
        /// Wrapper to handle task waiting for WaitHandle.WaitOne method.
        /// </summary>
        /// <param name="waitHandle">Any WaitHandle.</param>
        /// <returns>Task object that completes when the wait handle receives a signal.</returns>
        /// <see cref="WaitHandle.WaitOne()"/>
        public static Task WaitOneAsync(this WaitHandle waitHandle)
        {
            // WaitOne blocks a thread-pool thread until signaled, so the caller's thread is freed
            // but one pool thread stays occupied for the whole wait.
            return Task.Run(() => waitHandle.WaitOne());
        }
    }
}
