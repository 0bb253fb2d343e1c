/*
 * Maps each subscription to the token handed out for it, stored as a list of pairs that is
 * searched linearly by subscription equality. Every method locks the list, and the private lookup
 * re-enters the same lock, which Monitor allows.
 */
using System.Collections.ObjectModel;

namespace CyroRex.Portos.Notifications.Client;

internal class NotificationEventSubscriptionTokens
{
    private readonly ICollection<Tuple<NotificationEventSubscription, NotificationEventSubscriptionToken>> items;

    public NotificationEventSubscriptionTokens()
    {
        this.items = new Collection<Tuple<NotificationEventSubscription, NotificationEventSubscriptionToken>>();
    }

    public NotificationEventSubscriptionToken? GetOrDefault(NotificationEventSubscription subscription)
    {
        lock (this.items)
        {
            var item = FindItemByKey(subscription);

            return item?.Item2;
        }
    }

    /// <summary>
    /// Replaces any existing entry for the subscription, so at most one token is kept per
    /// subscription.
    /// </summary>
    public void Set(NotificationEventSubscription subscription, NotificationEventSubscriptionToken token)
    {
        lock (this.items)
        {
            var item = FindItemByKey(subscription);

            if (item is not null)
            {
                this.items.Remove(item);
            }

            item = new(subscription, token);
            this.items.Add(item);
        }
    }

    /// <summary>
    /// Deleting a subscription that has no entry does nothing.
    /// </summary>
    public void Delete(NotificationEventSubscription subscription)
    {
        lock (this.items)
        {
            var item = FindItemByKey(subscription);

            if (item is not null)
            {
                this.items.Remove(item);
            }
        }
    }

    public void Clear()
    {
        lock (this.items)
        {
            this.items.Clear();
        }
    }

    private Tuple<NotificationEventSubscription, NotificationEventSubscriptionToken>? FindItemByKey(
        NotificationEventSubscription subscription)
    {
        lock (this.items)
        {
            // Static Equals treats two nulls as equal and otherwise uses the subscription's own
            // Equals.
            return this.items.FirstOrDefault(i => NotificationEventSubscription.Equals(i.Item1, subscription));
        }
    }
}
