/*
 * Satisfies IAsyncLock without locking anything: LockAsync ignores its token and returns one
 * shared, already completed task whose result is a shared disposable that does nothing, so callers
 * never wait and nothing is allocated per call.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.Core.Helpers
{
    /// <summary>Represents a dummy (empty) lock that can be used in async methods.</summary>
    public sealed class VoidAsyncLock : IAsyncLock
    {
        private static readonly VoidAsyncLock _instance = new VoidAsyncLock();
        /// <summary>
        /// Both fields are static and created once; Dispose does nothing, so the singleton stays
        /// usable after being disposed.
        /// </summary>
        private static readonly Task<IDisposable> _completedTask = Task.FromResult<IDisposable>(VoidDisposable.GetSharedDisposable());

        /// <summary>Gets a singleton instance.</summary>
        public static VoidAsyncLock Instance => _instance;

        /// <inheritdoc />
        public void Dispose()
        {
        }

        /// <inheritdoc />
        public Task<IDisposable> LockAsync(CancellationToken cancellationToken)
        {
            return _completedTask;
        }

        private sealed class VoidDisposable : IDisposable
        {
            private static readonly VoidDisposable _shared = new VoidDisposable();

            public static VoidDisposable GetSharedDisposable()
            {
                return _shared;
            }

            /// <inheritdoc />
            public void Dispose()
            {
            }
        }
    }
}
