using System;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
using CyroRex.PrismWpfApp.Shared.AppMenuItems;
using CyroRex.PrismWpfExtensions.Helpers;
using Prism.Regions;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Shared.AppMenuItems
{
    /// <summary>
    /// A navigation menu entry shown only while a user is signed in.
    /// </summary>
    public abstract class AuthRequiredNavigationAppMenuItem : NavigationAppMenuItem, IDisposable
    {
        private readonly IDisposable userChangedToken;

        protected AuthRequiredNavigationAppMenuItem(IAuthManager authManager, IRegionManager regionManager)
            : base(regionManager)
        {
            if (authManager is null)
            {
                throw new ArgumentNullException(nameof(authManager));
            }

            // Visibility is set from the current user before subscribing, so the item starts out
            // right even if no change follows.
            OnUserChanged(authManager.User);
            userChangedToken = authManager.GetUserChangedToken(OnUserChanged);
        }

        private void OnUserChanged(IPortosPrincipal? user)
        {
            // Runs on the UI thread whichever thread reports the change. A null user or identity,
            // or an unauthenticated one, hides the item.
            DispatcherHelper.InvokeOnUI(() => IsVisible = user?.Identity?.IsAuthenticated == true);
        }

        public void Dispose()
        {
            // Ends the subscription so the auth manager stops calling back into this item.
            userChangedToken.Dispose();
        }
    }
}
