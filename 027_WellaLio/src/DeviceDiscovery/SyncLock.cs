namespace DeviceDiscovery
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using VatRates;

    /// <summary>
    /// <para lang="cs">Třída pro uzamčení instance pomocí semaforu</para>
    /// <para lang="en">Class for locking an instance using a semaphore</para>
    /// </summary>
    internal sealed class SyncLock : ILocker, IDisposable
    {
        #region Variables

        /// <summary>
        /// <para lang="cs">Objekt, který slouží jako semafor se signalizací dokončení běhu programu</para>
        /// <para lang="en">Object serving as a termination semaphore</para>
        /// </summary>
        private readonly SemaphoreSlim _ss;

        /// <summary>
        /// <para lang="cs">Logická proměnná indikující zda již nebyl uvolněn prostředek SyncLock</para>
        /// <para lang="en">Logical variable indicating whether the SyncLock resource has been released</para>
        /// </summary>
        private bool _disposed;

        #endregion

        /// <summary>
        /// <para lang="cs">
        /// Inicializace nové instance třídy <see cref="SyncLock"/>
        /// </para>
        /// <para lang="en">
        /// Initializing a new instance of a <see cref="SyncLock"/> class
        /// </para>
        /// </summary>
        public SyncLock()
            : base()
        {
            // A count of 1 with a maximum of 1 makes this a non-reentrant mutex. Acquiring it
            // again before the first releaser is disposed waits until that release, even on the
            // same flow.
            _ss = new SemaphoreSlim(initialCount: 1, maxCount: 1);
        }

        /// <summary>
        /// <para lang="cs">Zjištění aktuálního stavu objektu</para>
        /// <para lang="en">Determining the current status of the object</para>
        /// </summary>
        internal bool IsLocked
        {
            get
            {
                // This is only a snapshot, and another caller may acquire or release right after
                // it is read.
                return _ss.CurrentCount == 0;
            }
        }

        /// <summary>
        /// <para lang="cs">Zámek aktuální instance třídy</para>
        /// <para lang="en">Lock on current instance of class</para>
        /// </summary>
        /// <returns>
        /// <para lang="cs">Disposable objekt, který umožňuje uvolnit uzamčení instance</para>
        /// <para lang="en">Disposable object that allows you to unlock the instance</para>
        /// </returns>
        public async Task<IDisposable> AcquireAsync(
            CancellationToken cancellationToken)
        {
            // The token is checked before disposal, so a cancelled token yields
            // OperationCanceledException even on a disposed lock.
            cancellationToken.ThrowIfCancellationRequested();
            this.ThrowIfDisposed();

            // If the wait is cancelled it throws before a releaser exists, so no count is taken
            // and nothing needs releasing.
            await _ss.WaitAsync(cancellationToken: cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);

            // Each acquisition gets its own releaser. Disposing it returns the count at most once,
            // however often it is disposed or released.
            LockReleaser rel = new(releaseCallback: this.Release);

            return rel;
        }

        #region Private methods

        /// <summary>
        /// <para lang="cs">Uvolní zámek instance</para>
        /// <para lang="en">Release of the instance lock</para>
        /// </summary>
        private void Release()
        {
            // Once the lock is disposed, releasing an outstanding acquisition does nothing, so a
            // late releaser never touches the disposed semaphore.
            if (_disposed)
            {
                return;
            }

            SemaphoreExtensions.TryRelease(_ss);
        }

        /// <summary>
        /// <para lang="cs">Vyvolá výjimku, pokud je objekt již disposed</para>
        /// <para lang="en">Throws an exception if the object is already disposed</para>
        /// </summary>
        private void ThrowIfDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(objectName: GetType().FullName);
            }
        }

        /// <summary>
        /// <para lang="cs">Umožňuje uklidit volné prostředky</para>
        /// <para lang="en">Allows you to clean up the free resources</para>
        /// <para lang="cs">Boolean hodnota určující zda se mají uvolnit spravované prostředky</para>
        /// <para lang="en">A Boolean value determining whether the managed resources are to be released</para>
        /// </summary>
        /// <param name="disposing">
        /// <para lang="cs"><c>false</c> jsou uvolněny nespravované prostředky</para>
        /// <para lang="en"><c>true</c> Managed and unmanaged resources were released</para>
        /// <para lang="cs"><c>true</c> Spravované i nespravované prostředky byl uvolněny</para>
        /// <para lang="en"><c>false</c> Unmanaged resources were released</para>
        /// </param>
        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _ss.Dispose();
                }

                // The flag is set after the semaphore is disposed, and from then on AcquireAsync
                // throws ObjectDisposedException and Release is a no-op.
                _disposed = true;
            }
        }

        #endregion

        #region IDisposable Support

        /// <summary>
        /// <para lang="cs">Uvolnění použitých prostředků</para>
        /// <para lang="en">Freeing up resources</para>
        /// </summary>
        public void Dispose()
        {
            Dispose(disposing: true);
        }

        #endregion

        #region Nested classes

        /// <summary>
        /// <para lang="cs">Třída uvolňující zámek SyncLock</para>
        /// <para lang="en">Class releasing the SyncLock lock</para>
        /// </summary>
        private sealed class LockReleaser : IDisposable
        {
            #region Variables

            /// <summary>
            /// <para lang="cs">Objekt, který provede v rámci volání Dispose metodu uvolnění zámku</para>
            /// <para lang="en">An object that performs the lock release method as part of the Dispose call</para>
            /// </summary>
            private readonly Action _release;

            /// <summary>
            /// <para lang="cs">Logická proměnná indikující zda již nebyl uvolněn prostředek LockReleaser</para>
            /// <para lang="en">Logical variable indicating whether the LockReleaser resource has been released</para>
            /// </summary>
            private bool _disposed;

            /// <summary>
            /// <para lang="cs">Logická proměnná indikující zda ještě není zámek uvolněn</para>
            /// <para lang="en">Logical variable indicating whether the lock is not yet released</para>
            /// </summary>
            private bool _released;

            #endregion

            /// <summary>
            /// <para lang="cs">
            /// Inicializace nové instance třídy <see cref="LockReleaser"/>
            /// </para>
            /// <para lang="en">
            /// Initializing a new instance of a <see cref="LockReleaser"/> class
            /// </para>
            /// </summary>
            /// <param name="releaseCallback">
            /// <para lang="cs">Objekt, který provede v rámci volání Dispose metodu uvolnění zámku</para>
            /// <para lang="en">An object that performs the lock release method as part of the Dispose call</para>
            /// </param>
            public LockReleaser(Action releaseCallback)
                : base()
            {
                _release = releaseCallback ??
                    throw new ArgumentNullException(paramName: nameof(releaseCallback));
            }

            /// <summary>
            /// <para lang="cs">Uvolní zámek instance</para>
            /// <para lang="en">Release of the instance lock</para>
            /// </summary>
            public void Release()
            {
                // Release and Dispose share this flag, so any mix of the two calls the callback
                // only once.
                if (_released)
                {
                    return;
                }

                _release();
                // The flag is set only after the callback returns. If the callback throws, a later
                // Release or Dispose tries again.
                _released = true;
            }

            /// <summary>
            /// <para lang="cs">Umožňuje uklidit volné prostředky</para>
            /// <para lang="en">Allows you to clean up the free resources</para>
            /// <para lang="cs">Boolean hodnota určující zda se mají uvolnit spravované prostředky</para>
            /// <para lang="en">A Boolean value determining whether the managed resources are to be released</para>
            /// </summary>
            /// <param name="disposing">
            /// <para lang="cs"><c>false</c> jsou uvolněny nespravované prostředky</para>
            /// <para lang="en"><c>true</c> Managed and unmanaged resources were released</para>
            /// <para lang="cs"><c>true</c> Spravované i nespravované prostředky byl uvolněny</para>
            /// <para lang="en"><c>false</c> Unmanaged resources were released</para>
            /// </param>
            private void Dispose(bool disposing)
            {
                if (!_disposed)
                {
                    if (disposing)
                    {
                        // Disposing the releaser is what gives the lock back. A releaser that is
                        // never disposed or released keeps the SyncLock held.
                        this.Release();
                    }

                    _disposed = true;
                }
            }

            /// <summary>
            /// <para lang="cs">Uvolnění použitých prostředků</para>
            /// <para lang="en">Freeing up resources</para>
            /// </summary>
            public void Dispose()
            {
                this.Dispose(disposing: true);
            }
        }

        #endregion
    }
}
