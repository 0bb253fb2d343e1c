namespace System.Threading
{
    internal static class WaitHandleExtensions
    {
        /// <summary>
        /// Tests the handle's state without blocking (a zero timeout).
        /// </summary>
        public static bool IsSet(this WaitHandle self)
            => self.WaitOne(0);
    }
}
