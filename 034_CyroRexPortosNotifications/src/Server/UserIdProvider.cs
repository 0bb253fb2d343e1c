/*
 * Gives SignalR the user id of a connection, taken from the converted principal. Connections with
 * no identity, or an unauthenticated one, get null.
 */
using Microsoft.AspNetCore.SignalR;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.Portos.Notifications.Server.Extensions;

namespace CyroRex.Portos.Notifications.Server
{
    public sealed class UserIdProvider : IUserIdProvider
    {
        public string GetUserId(HubConnectionContext connection)
        {
            var principal = connection.User.ToPortosPrincipal();
            return principal.Identity?.IsAuthenticated ?? false ? principal.Identity.GetUserId() : null;
        }
    }
}
