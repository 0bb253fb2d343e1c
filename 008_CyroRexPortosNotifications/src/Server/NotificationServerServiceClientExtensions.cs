/*
 * Converts a NotificationServerServiceClient into the sender and subscriber objects used by the
 * server, attaching a UserIdentity only when the principal is authenticated. For the system
 * client, ToSubscriptionContextSubscriber passes a null connection ID and a null user, which the
 * SubscriptionContextSubscriber constructor rejects with an ArgumentException.
 */
using CyroRex.mPOS.Core.Models.Security;

namespace CyroRex.Portos.Notifications.Server
{
    internal static class NotificationServerServiceClientExtensions
    {
        public static NotificationSender ToNotificationSender(this NotificationServerServiceClient self)
        {
            if (self.IsSystem)
            {
                return NotificationSender.System;
            }

            var user = self.User?.Identity?.IsAuthenticated == true
                        ? UserIdentity.Create(self.User.Identity)
                        : null;

            return new NotificationSender(self.ConnectionId, user);
        }

        public static SubscriptionContextSubscriber ToSubscriptionContextSubscriber(this NotificationServerServiceClient client)
        {
            var user = client.User?.Identity?.IsAuthenticated == true
                        ? UserIdentity.Create(client.User.Identity)
                        : null;

            return new SubscriptionContextSubscriber(client.ConnectionId, user);
        }
    }
}
