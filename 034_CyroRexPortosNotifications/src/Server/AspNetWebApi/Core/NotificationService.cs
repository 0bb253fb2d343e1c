/*
 * Adapts the web API notification interface to the notification server. Resource-changed and
 * licence-activated requests are raised on behalf of the System client rather than a connected
 * user, and the caller's cancellation token is passed through.
 */
using CyroRex.mPOS.Core.Interfaces;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Notifications.Server.AspNetWebApi.Core
{
    internal sealed class NotificationService : INotificationService
    {
        private readonly INotificationServerService notificationService;

        public NotificationService(INotificationServerService notificationService)
        {
            this.notificationService = notificationService ?? throw new ArgumentNullException(nameof(notificationService));
        }

        public Task RaiseAsync(ResourceChangedNotificationRequest request, CancellationToken cancellationToken)
        {
            // Both overloads forward to RaiseAsync on the shared server service and return its
            // task unchanged.
            return this.notificationService.RaiseAsync(NotificationServerServiceClient.System, request, cancellationToken);
        }

        public Task RaiseAsync(LicenceActivatedNotificationRequest request, CancellationToken cancellationToken)
        {
            return this.notificationService.RaiseAsync(NotificationServerServiceClient.System, request, cancellationToken);
        }
    }
}
