/*
 * Declares the token for an event subscription, which keeps its original request and can
 * unsubscribe. Also declares an internal delegate that unsubscribes a subscription context.
 */
using CyroRex.Portos.Core.Interfaces;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Notifications.Client
{
    internal delegate Task UnsubscribeNotificationEventSubscriptionDelegate(NotificationEventSubscription context, CancellationToken cancellationToken);

    public interface INotificationEventSubscriptionToken
    {
        NotificationEventSubscriptionRequestBase Request { get; }
        
        Task UnsubscribeAsync(CancellationToken cancellationToken);
    }
}
