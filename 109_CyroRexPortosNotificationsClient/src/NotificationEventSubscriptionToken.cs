/*
 * Handle returned to subscribers. Unsubscribing calls back into the client with the wrapped
 * subscription, and repeated calls are chained so each one runs only after the previous one
 * finishes.
 */
namespace CyroRex.Portos.Notifications.Client;

internal sealed class NotificationEventSubscriptionToken : INotificationEventSubscriptionToken
{
    private readonly NotificationEventSubscription subscription;
    private readonly UnsubscribeNotificationEventSubscriptionDelegate unsubscribeDelegate;
    /// <summary>
    /// Tail of the chain of unsubscribe calls. It starts completed, so the first call runs at once.
    /// </summary>
    private Task unsubscribeTask = Task.CompletedTask;

    internal NotificationEventSubscriptionToken(NotificationEventSubscription subscription,
        UnsubscribeNotificationEventSubscriptionDelegate unsubscribeDelegate)
    {
        this.subscription = subscription ?? throw new ArgumentNullException(nameof(subscription));
        this.unsubscribeDelegate = unsubscribeDelegate ?? throw new ArgumentNullException(nameof(unsubscribeDelegate));
    }

    public NotificationEventSubscriptionRequestBase Request => this.subscription.Request;

    public Task UnsubscribeAsync(CancellationToken cancellationToken)
    {
        lock (this.unsubscribeTask)
        {
            // The continuation runs whether the previous call succeeded, failed or was cancelled,
            // and Unwrap makes the returned task finish when the inner unsubscribe does.
            this.unsubscribeTask = this.unsubscribeTask.ContinueWith(t => UnsubscribeAsyncImpl(cancellationToken),
                TaskContinuationOptions.None).Unwrap();

            return this.unsubscribeTask;
        }
    }

    private async Task UnsubscribeAsyncImpl(CancellationToken cancellationToken)
    {
        await this.unsubscribeDelegate.Invoke(this.subscription, cancellationToken);
    }
}
