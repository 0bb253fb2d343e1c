/*
 * Stores the client's local subscriptions, each pairing a request with a handler invoker, in a
 * hash set locked on every access. Queries match by request alone, by request and handler, or by
 * notification.
 */
using CyroRex.Collections.Extensions;

namespace CyroRex.Portos.Notifications.Client;

internal sealed class NotificationEventSubscriptions
{
    private readonly HashSet<NotificationEventSubscription> items;

    public NotificationEventSubscriptions()
    {
        this.items = new();
    }

    public void Add(NotificationEventSubscription item)
    {
        if (item is null)
        {
            throw new ArgumentNullException(nameof(item));
        }

        lock (this.items)
        {
            // HashSet ignores an item equal to one already stored.
            this.items.Add(item);
        }
    }

    public bool Remove(NotificationEventSubscription item)
    {
        lock (this.items)
        {
            return this.items.Remove(item);
        }
    }

    public bool ContainsAnyMatchingSubscription(NotificationEventSubscriptionRequestBase request)
    {
        lock (this.items)
        {
            // Compares requests by equality only and ignores handlers. The client uses this to
            // learn whether another subscriber still needs the same server-side request.
            return this.items.Any(i => i.Request.Equals(request));
        }
    }

    public NotificationEventSubscription? FindMatchingSubscription(
        NotificationEventSubscriptionRequestBase request, INotificationHandlerInvoker invoker)
    {
        if (invoker is null)
        {
            throw new ArgumentNullException(nameof(invoker));
        }

        lock (this.items)
        {
            return this.items.FirstOrDefault(i =>
                i.Request.Equals(request) &&
                i.Invoker.Handler == invoker.Handler);
        }
    }

    public IReadOnlyList<NotificationEventSubscription> FindMatchingSubscriptions(Notification notification)
    {
        lock (this.items)
        {
            return this.items.Where(i => i.Request.Matches(notification)).ToReadOnlyCollection();
        }
    }

    public void Clear()
    {
        lock (this.items)
        {
            this.items.Clear();
        }
    }
}
