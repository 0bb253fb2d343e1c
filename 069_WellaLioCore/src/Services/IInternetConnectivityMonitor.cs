/*
 * Watches internet connectivity. GetStateAsync reads the current state, each Monitor overload
 * takes a handler and returns an IDisposable, and Disposed reports the monitor's own disposal.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data;

namespace WellaLio.Core.Services
{
    public interface IInternetConnectivityMonitor
    {
        event EventHandler Disposed;

        Task<InternetConnectionStateInfo> GetStateAsync(CancellationToken cancellationToken);

        IDisposable Monitor(Action<InternetConnectionStateChange> stateChangeHandler);

        IDisposable Monitor(EventHandler<InternetConnectionStateChange> stateChangeHandler);
    }
}
