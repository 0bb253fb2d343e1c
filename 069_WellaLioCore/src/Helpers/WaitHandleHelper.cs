using System.Threading;

namespace WellaLio.Core.Helpers
{
    /// <summary>Represents a <see cref="WaitHandle"/> helpers.</summary>
    public static class WaitHandleHelper
    {
        /// <summary>A helper for <see cref="WaitHandle.WaitAny(WaitHandle[])"/> because it is missing in API.</summary>
        public static int WaitAny(params WaitHandle[] items)
        {
            // Throws for null or empty arrays and for more than 64 handles.
            return WaitHandle.WaitAny(items);
        }
    }
}
