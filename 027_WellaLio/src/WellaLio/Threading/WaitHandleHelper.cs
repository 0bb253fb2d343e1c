namespace WellaLio.Threading
{
    using System.Threading;

    /// <summary>
    /// <para lang="cs">Pomocné metody pro čekání na synchronizační objekty</para>
    /// <para lang="en">Helper methods for waiting on synchronization objects</para>
    /// </summary>
    public static class WaitHandleHelper
    {
        /// <summary>
        /// <para lang="cs">Čeká, dokud není signalizován některý z objektů</para>
        /// <para lang="en">Waits until any of the objects is signaled</para>
        /// </summary>
        /// <param name="items">
        /// <para lang="cs">Synchronizační objekty</para>
        /// <para lang="en">Synchronization objects</para>
        /// </param>
        /// <returns>
        /// <para lang="cs">Index signalizovaného objektu</para>
        /// <para lang="en">Index of the signaled object</para>
        /// </returns>
        public static int WaitAny(params WaitHandle[] items)
        {
            // This blocks without a timeout. If several handles are signaled, the lowest index is
            // returned. A null array, an empty array or more than 64 handles make the call throw.
            return WaitHandle.WaitAny(waitHandles: items);
        }

        /// <summary>
        /// <para lang="cs">Čeká, dokud nejsou signalizovány všechny objekty</para>
        /// <para lang="en">Waits until all objects are signaled</para>
        /// </summary>
        /// <param name="items">
        /// <para lang="cs">Synchronizační objekty</para>
        /// <para lang="en">Synchronization objects</para>
        /// </param>
        /// <returns>
        /// <para lang="cs"><c>true</c>, pokud byly signalizovány všechny objekty</para>
        /// <para lang="en"><c>true</c> when all objects were signaled</para>
        /// </returns>
        public static bool WaitAll(params WaitHandle[] items)
        {
            // Without a timeout this returns only once all handles are signaled, so the result is
            // always true. Duplicate handles or more than 64 handles make the call throw.
            return WaitHandle.WaitAll(waitHandles: items);
        }
    }
}
