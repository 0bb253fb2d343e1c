using System;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.SignalR;
using CyroRex.mPOS.Core.Models.Security;

using static Microsoft.AspNetCore.SignalR.GetHttpContextExtensions;

namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.Server.Models
{
    /// <summary>
    /// Facility for maintaining a separation between the hub, multiple hub instances at once and the connecting person
    /// </summary>
    internal class HubClient
    {
        private readonly HubCallerContext context;

        public HubClient(HubCallerContext context)
        {
            this.context = context ?? throw new ArgumentNullException(nameof(context));
            Identity = GetUserIdentity();
        }

        public string UserId => context.UserIdentifier;

        /// <summary>
        /// The connecting user's identity, read when the client is made (null for an
        /// unauthenticated user); HubClients matches on it together with UserId.
        /// </summary>
        public UserIdentity Identity { get; }

        public void Abort()
        {
            context.Abort();
        }

        public async Task<string> GetAccessTokenAsync()
        {
            var httpContext = context.GetHttpContext();

            // Without an HTTP context, for example on a transport that has none, no access token
            // is available and null is returned.
            if (httpContext is null) return null;

            return await httpContext.GetTokenAsync("access_token");
        }

        public string GetSessionId()
        {
            return context.User.FindFirst("sid")?.Value;
        }

        public UserIdentity GetUserIdentity()
        {
            return GetUserIdentityOrDefault(context.User);
        }

        public IDisposable OnConnectionAborted(Action<HubClient> handler)
        {
            if (handler is null) throw new ArgumentNullException(nameof(handler));

            // The returned registration must be disposed to detach the handler; otherwise it fires
            // with this client when the connection is aborted.
            return context.ConnectionAborted.Register(() => handler.Invoke(this));
        }

        private static UserIdentity GetUserIdentityOrDefault(System.Security.Claims.ClaimsPrincipal user)
        {
            var principal = user.ToPortosPrincipal();

            // Unauthenticated or identity-less principals yield null instead of an identity.
            if (!(principal.Identity?.IsAuthenticated ?? false)) return null;

            return UserIdentity.Create((IPortosIdentity)principal.Identity);
        }
    }
}
