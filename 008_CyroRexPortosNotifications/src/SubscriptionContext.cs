/*
 * Pairs one subscriber with one subscription request; both are required and fixed at construction,
 * so SubscriptionManager can match entries on them without them changing later.
 */
using System;

namespace CyroRex.Portos.Notifications
{
    public sealed class SubscriptionContext
    {
        public SubscriptionContext(SubscriptionContextSubscriber user, NotificationEventSubscriptionRequestBase subscriptionRequest)
        {
            Subscriber = user ?? throw new ArgumentNullException(nameof(user));
            Subscription = subscriptionRequest ?? throw new ArgumentNullException(nameof(subscriptionRequest));
        }

        public SubscriptionContextSubscriber Subscriber { get; }
        public NotificationEventSubscriptionRequestBase Subscription { get; }
    }
}
