using System.Threading;

namespace CyroRex.WebSockets.Helpers
{
    /// <summary>
    /// Helper methods for <see cref="WaitHandle"/>.
    /// </summary>
    internal static class WaitHandleHelper
    {
        /// <summary>
        /// Waits for any of the <paramref name="waitHandles"/> to receive a signal.
        /// </summary>
        /// <param name="waitHandles">The array of structures that contains the unmanaged operating system handles for which to wait.</param>
        /// <returns>The array index of the object that satisfied the wait.</returns>
        public static int WaitAny(params WaitHandle[] waitHandles)
        {
            // Blocks without a timeout until one handle is signaled. The usual WaitHandle.WaitAny
            // limits apply, including the maximum of 64 handles.
            return WaitHandle.WaitAny(waitHandles);
        }
    }
}
