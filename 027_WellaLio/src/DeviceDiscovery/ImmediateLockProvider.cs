namespace DeviceDiscovery
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using VatRates;

    /// <summary>
    /// <para lang="cs">Třída navracející vždy disposable objekt bez provedení uzamčení</para>
    /// <para lang="en">Class always returning disposable object without locking</para>
    /// </summary>
    internal sealed class ImmediateLockProvider
        : ILocker, IDisposable
    {
        /// <summary>
        /// <para lang="cs">Objekt reprezentující načtení bez uzamčení</para>
        /// <para lang="en">Object representing locking without locking</para>
        /// </summary>
        public static ImmediateLockProvider Instance { get; } = new();

        /// <summary>
        /// <para lang="cs">Objekt reprezentující načtení bez uzamčení</para>
        /// <para lang="en">Object representing locking without locking</para>
        /// </summary>
        private static Task<IDisposable> LockResult { get; } = Task.FromResult<IDisposable>(NoOpDisposable.Instance);

        /// <summary>
        /// <para lang="cs">Uvolnění použitých prostředků</para>
        /// <para lang="en">Freeing up resources</para>
        /// </summary>
        public void Dispose()
        {
            // Nothing for dispose
        }

        /// <summary>
        /// <para lang="cs">Metoda, která vrací vždy disposable objekt bez provedení uzamčení</para>
        /// <para lang="en">The method that always returns disposable object without locking</para>
        /// </summary>
        /// <returns>
        /// <para lang="cs">Disposable objekt, který je vždy</para>
        /// <para lang="en">Disposable object which is always</para>
        /// </returns>
        public Task<IDisposable> AcquireAsync(
            CancellationToken cancellationToken)
        {
            // Every call returns the same completed task, and the token is ignored, so a cancelled
            // token does not throw. Callers keep the same using pattern as with SyncLock, but
            // nothing is serialized, and disposing the result has no effect.
            return ImmediateLockProvider.LockResult;
        }
    }
}
