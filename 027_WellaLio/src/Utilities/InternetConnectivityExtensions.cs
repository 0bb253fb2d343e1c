/*
 * Turns a connectivity monitor into a wait handle that becomes signaled when the connection
 * reaches a target state. The method subscribes to the monitor's state changes and to its Disposed
 * event, and it shares the handle and the subscription with local callbacks. Disposing either the
 * monitor or the returned handle unhooks everything and disposes both.
 */
using System;
using System.Threading;

using VatRates;
using WellaLio;
using WellaLio.Core.Services;
using WellaLio.Core.Data;

namespace Utilities
{

    internal static class InternetConnectivityExtensions
    {
        public static WaitHandle WaitForConnectionState(this IInternetConnectivityMonitor monitor, InternetConnectionState targetState)
        {
            if (monitor == null)
            {
                throw new ArgumentNullException(Messages.Strings.Y());
            }

            var waitHandle = new VatRates.DisposableWaitHandle(initialState: false);
            // Stays null until Monitor returns, so a callback raised during that call skips the
            // subscription dispose.
            IDisposable monitorSubscription = null;

            waitHandle.AddDisposedHandler(OnWaitHandleDisposed);

            monitor.Disposed += OnMonitorDisposed;

            try
            {
                monitorSubscription = monitor.Monitor(OnConnectionStateChanged);
            }
            catch (ObjectDisposedException)
            {
                // Undoes the Disposed hook so the failed call leaves no handler on the monitor.
                monitor.Disposed -= OnMonitorDisposed;
                throw;
            }

            return waitHandle;

            void OnConnectionStateChanged(object sender, InternetConnectionStateChange e)
            {
                if (e.NewState.Value == targetState)
                {
                    monitorSubscription?.Dispose();

                    if (!waitHandle.SafeWaitHandle.IsClosed)
                    {
                        waitHandle.Set();
                    }
                }
            }

            void OnMonitorDisposed(object sender, EventArgs e)
            {
                Release();
            }

            void OnWaitHandleDisposed(object sender, EventArgs e)
            {
                Release();
            }

            void Release()
            {
                // The handler is removed before waitHandle.Dispose so that disposing the handle
                // does not re-enter Release.
                waitHandle.RemoveDisposedHandler(OnWaitHandleDisposed);
                monitor.Disposed -= OnMonitorDisposed;

                monitorSubscription?.Dispose();
                waitHandle.Dispose();
            }

        }

    }

}
