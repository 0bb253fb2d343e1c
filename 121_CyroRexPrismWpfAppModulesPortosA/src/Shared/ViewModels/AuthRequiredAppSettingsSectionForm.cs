using System;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.PrismWpfApp.Core.Validation;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
using CyroRex.PrismWpfApp.Shared.AppSettings;
using CyroRex.PrismWpfExtensions.Helpers;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Shared.ViewModels
{
    /// <summary>
    /// A settings form whose editability follows the signed-in user.
    /// </summary>
    public abstract class AuthRequiredAppSettingsSectionForm : AppSettingsSectionForm, IDisposable
    {
        private readonly IDisposable userChangedToken;

        protected AuthRequiredAppSettingsSectionForm(IAuthManager authManager, IValidator? validator = null)
            : base(validator)
        {
            if (authManager is null)
            {
                throw new ArgumentNullException(nameof(authManager));
            }

            OnUserChanged(authManager.User);
            userChangedToken = authManager.GetUserChangedToken(OnUserChanged);
        }

        /// <summary>
        /// Whether the form may be edited by the given user (anonymous when nobody is signed in).
        /// </summary>
        protected virtual bool GetIsEnabled(IPortosPrincipal user) => user.Identity.IsAuthenticated;

        private void OnUserChanged(IPortosPrincipal? user)
        {
            var principal = user ?? PortosPrincipal.CreateAnonymous();
            DispatcherHelper.InvokeOnUI(() => IsEnabled = GetIsEnabled(principal));
        }

        public void Dispose()
        {
            userChangedToken.Dispose();
        }
    }
}
