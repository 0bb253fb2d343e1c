/*
 * Delivers a notification to the given MainHub connections by invoking the client method OnEvent
 * with it. It goes through the hub context, so sending works outside a hub call.
 */
using Microsoft.AspNetCore.SignalR;
using CyroRex.Portos.Notifications.Server;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.Server
{
    internal sealed class MainHubNotificationServerServiceTransport : INotificationServerServiceTransport
    {
        private readonly IHubContext<MainHub> mainHubContext;

        public MainHubNotificationServerServiceTransport(IHubContext<MainHub> mainHubContext)
        {
            this.mainHubContext = mainHubContext ?? throw new ArgumentNullException(nameof(mainHubContext));
        }

        public Task SendAsync(IReadOnlyList<string> connectionIds, Notification notification, CancellationToken cancellationToken)
        {
            // The client-side handler must be registered under the name OnEvent to receive these
            // notifications.
            return this.mainHubContext.Clients.Clients(connectionIds).SendAsync("OnEvent", notification, cancellationToken);
        }
    }
}
