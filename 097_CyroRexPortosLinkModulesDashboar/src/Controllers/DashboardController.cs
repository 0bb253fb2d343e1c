using CyroRex.Portos.Core.Models.Security;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
using CyroRex.PrismWpfExtensions.Helpers;
using System;

namespace CyroRex.Portos.Link.Modules.Dashboard.Controllers
{
    /// <summary>
    /// Opens the dashboard each time an authenticated user signs in, for as long as it is not
    /// disposed.
    /// </summary>
    internal sealed class DashboardController : IDisposable
    {
        private readonly Prism.Regions.IRegionManager regionManager;
        private readonly IDisposable userChangedToken;
        private bool disposedValue;

        public DashboardController(IAuthManager authManager, Prism.Regions.IRegionManager regionManager)
        {
            this.regionManager = regionManager ?? throw new ArgumentNullException(nameof(regionManager));

            // The subscription stays live until Dispose releases the returned token.
            userChangedToken = authManager.GetUserChangedToken(OnAuthorizedUserChanged);
        }

        private void OnAuthorizedUserChanged(IPortosPrincipal e)
        {
            if (e.Identity.IsAuthenticated)
            {
                // Only authenticated principals trigger navigation; a sign-out leaves the current
                // content in place. The user change may come on a pool thread (the sign-in continues
                // there), and the dashboard view is built on the UI thread.
                DispatcherHelper.InvokeOnUI(() => regionManager.RequestNavigate("ContentRegion", nameof(Dashboard.Views.DashboardView)));
            }
        }

        private void Dispose(bool disposing)
        {
            // Repeated Dispose calls release the token only once.
            if (!disposedValue)
            {
                if (disposing)
                {
                    userChangedToken.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
