/*
 * Turns a connectivity monitor's state-change callbacks into a wait handle that becomes signalled
 * once the monitor reports the requested state. The subscription is ended when that state arrives,
 * and the handle is released when the monitor is disposed.
 */
using System;
using System.Threading;
using WellaLio.Core.Data;
using WellaLio.Core.Services;

namespace WellaLio.Core.Extensions
{
    public static class IInternetConnectivityMonitorExtensions
    {
        public static WaitHandle GetStateWaitHandle(this IInternetConnectivityMonitor self, InternetConnectionState state)
        {
            if (self is null)
                throw new ArgumentNullException(nameof(self));

            ManualResetEvent handle = new ManualResetEvent(false);
            IDisposable stateVerification = null;
            bool stateReached = false;
            EventHandler disposedHandler = null;
            // When the monitor is disposed, the subscription ends and the handle is disposed, so
            // code still holding the handle must expect it to be closed.
            disposedHandler = (sender, e) =>
            {
                self.Disposed -= disposedHandler;
                stateVerification?.Dispose();
                handle.Dispose();
            };

            // Only the first matching change matters; it ends the subscription and signals the
            // handle. The `IsClosed` check avoids setting a handle that a monitor disposal has
            // already closed.
            EventHandler<InternetConnectionStateChange> handler = (s, e) =>
            {
                if (e.NewState.Value != state)
                    return;

                stateReached = true;
                stateVerification?.Dispose();
                self.Disposed -= disposedHandler;

                if (handle.SafeWaitHandle.IsClosed == false)
                    handle.Set();
            };

            self.Disposed += disposedHandler;

            try
            {
                stateVerification = self.Monitor(handler);
                // The handler can run inside `Monitor` before `stateVerification` is assigned, so
                // its own dispose call does nothing; this flag lets the subscription be disposed
                // afterwards.
                if (stateReached)
                    stateVerification.Dispose();
            }
            catch (ObjectDisposedException)
            {
                // The monitor is already disposed, so the `Disposed` subscription is removed
                // before the exception is passed on.
                self.Disposed -= disposedHandler;
                throw;
            }

            return handle;
        }
    }
}
