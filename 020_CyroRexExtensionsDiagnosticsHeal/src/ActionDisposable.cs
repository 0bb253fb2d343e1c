/*
 * Runs a given callback when disposed. The flag makes repeated Dispose calls do nothing, so the
 * callback runs at most once.
 */
using System;

namespace CyroRex.Extensions.Diagnostics.HealthChecks
{
    internal sealed class ActionDisposable : IDisposable
    {
        private readonly Action _disposedHandler;
        private bool _disposed;

        public ActionDisposable(Action disposedHandler)
        {
            _disposedHandler = disposedHandler;
        }

        public void Dispose()
        {
            if (_disposed) return;
            // The flag is set before the callback runs, so the callback is not retried even if it
            // throws.
            _disposed = true;

            _disposedHandler.Invoke();
        }
    }
}
