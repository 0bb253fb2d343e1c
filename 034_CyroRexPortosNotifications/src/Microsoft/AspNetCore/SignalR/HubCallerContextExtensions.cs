/*
 * Helpers on a SignalR caller context. One checks the bearer token's validity window on every
 * connection heartbeat and aborts the connection when the current time falls outside that window.
 * Another requires authentication, and another turns the context into the client object the
 * notification service works with.
 */
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.SignalR;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.Portos.Notifications.Server;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Threading.Tasks;

namespace Microsoft.AspNetCore.SignalR
{
    internal static class HubCallerContextExtensions
    {
        internal static async Task WatchJwtSecurityTokenExpiration(this HubCallerContext self, ISystemClock clock, JwtSecurityTokenHandler jwtSecurityTokenHandler, string tokenName)
        {
            if(self is null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            if(clock is null)
            {
                throw new ArgumentNullException(nameof(clock));
            }

            if(jwtSecurityTokenHandler is null)
            {
                throw new ArgumentNullException(nameof(jwtSecurityTokenHandler));
            }

            var connectionHeartbeatFeature = self.Features.Get<Microsoft.AspNetCore.Connections.Features.IConnectionHeartbeatFeature>();

            if(connectionHeartbeatFeature is null)
            {
                throw new ArgumentNullException($"Unable to load required feature: {nameof(Microsoft.AspNetCore.Connections.Features.IConnectionHeartbeatFeature)}");
            }

            var httpContext = self.GetHttpContext();

            if(httpContext is null)
            {
                throw new InvalidOperationException("The HTTP context cannot be resolved.");
            }

            // Reads the raw token that the Bearer scheme stored under tokenName in the
            // authentication properties. The token is only parsed, because only its time bounds
            // are used.
            string jwtRaw = await httpContext.GetTokenAsync("Bearer", tokenName);

            var jwtToken = jwtSecurityTokenHandler.ReadJwtToken(jwtRaw);

            // The HTTP context is passed as callback state and cast back inside, while the token
            // and clock are captured. For example, if ValidTo is one hour after ValidFrom, the
            // first heartbeat after that hour aborts the connection, as does any heartbeat before
            // ValidFrom.
            connectionHeartbeatFeature.OnHeartbeat(
                (object state) =>
                {
                    var contextHttpContext = (HttpContext)state;

                    var now = clock.UtcNow;
                    if (!(jwtToken.ValidFrom <= now && now <= jwtToken.ValidTo))
                    {
                        contextHttpContext.Abort();
                    }
                },
                httpContext);
        }

        internal static void RequireAuthentication(this HubCallerContext self)
        {
            self.User.RequireAuthentication();
        }

        internal static NotificationServerServiceClient ToNotificationServerServiceClient(this HubCallerContext self)
        {
            if(self is null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            // Identifies the caller by its connection id together with its user converted to a
            // Portos principal.
            return new NotificationServerServiceClient(self.ConnectionId, self.User.ToPortosPrincipal());
        }
    }
}
