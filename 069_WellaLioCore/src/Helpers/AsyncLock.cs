/*
 * Grants exclusive access across awaits: LockAsync waits on a one-slot semaphore and hands back a
 * releaser, and disposing that releaser frees the slot for the next waiter. Disposing the lock
 * itself disposes the semaphore, after which both locking and releasing throw
 * ObjectDisposedException.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.Core.Helpers
{
    /// <summary>Represents an asynchronous lock that can be used in async/await methods.</summary>
    public sealed class AsyncLock : IAsyncLock
    {
        private readonly SemaphoreSlim _semaphore;
        private bool _disposed;

        /// <summary>Creates a new instance of class <see cref="AsyncLock"/>.</summary>
        public AsyncLock()
        {
            // With a maximum count of one, a second Release without a matching wait would throw,
            // which the releaser's once-only guard prevents.
            _semaphore = new SemaphoreSlim(initialCount: 1, maxCount: 1);
        }

        /// <inheritdoc />
        public async Task<IDisposable> LockAsync(CancellationToken cancellationToken)
        {
            // A token that is already cancelled throws before the disposal check and before any
            // wait.
            cancellationToken.ThrowIfCancellationRequested();
            ThrowIfDisposed();

            await _semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            
            return new LockReleaser(Release);
        }

        private void Release()
        {
            ThrowIfDisposed();
            _semaphore.Release();
        }

        private void ThrowIfDisposed()
        {
            if(_disposed) throw new ObjectDisposedException(typeof(AsyncLock).FullName);
        }

        private void Dispose(bool disposing)
        {
            // Repeated Dispose calls are ignored.
            if(_disposed) return;

            if(disposing)
            {
                _semaphore.Dispose();
            }

            _disposed = true;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(disposing: true);
        }

        private sealed class LockReleaser : IDisposable
        {
            private readonly Action _release;
            private bool _disposed;
            private bool _released;

            public LockReleaser(Action release)
            {
                _release = release ?? throw new ArgumentNullException(nameof(release));
            }

            public void ReleaseOnce()
            {
                // _released is set only after the delegate returns, so a release that throws
                // leaves the releaser still unreleased.
                if(_released) return;

                _release();
                _released = true;
            }

            private void Dispose(bool disposing)
            {
                if(_disposed) return;

                if(disposing)
                {
                    ReleaseOnce();
                }

                _disposed = true;
            }

            public void Dispose()
            {
                Dispose(disposing: true);
            }
        }
    }
}
