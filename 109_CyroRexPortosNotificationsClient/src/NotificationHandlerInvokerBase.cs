/*
 * Common base that holds the raw handler delegate, rejects null, and exposes the delegate through
 * the interface so subscriptions can be compared by handler.
 */
namespace CyroRex.Portos.Notifications.Client;

internal abstract class NotificationHandlerInvokerBase : INotificationHandlerInvoker
{
    private readonly Delegate handler;
    
    public NotificationHandlerInvokerBase(Delegate handler)
    {
        this.handler = handler ?? throw new ArgumentNullException(nameof(handler));
    }

    Delegate INotificationHandlerInvoker.Handler => handler;

    public abstract void Invoke(Notification notification);
}
