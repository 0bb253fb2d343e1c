/*
 * Asynchronous lock whose LockAsync returns an IDisposable; the lock itself is also disposable.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.Core.Helpers
{
    public interface IAsyncLock : IDisposable
    {
        Task<IDisposable> LockAsync(CancellationToken cancellationToken);
    }
}
